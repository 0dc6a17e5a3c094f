/*
 * Runs the spinner game loop as a singleton. It places the player's spinner, spawns waves of
 * enemies, pauses and restarts play, and scrolls the map between waves. A wave is eight delayed
 * spawns plus one CheckEnemies coroutine. When that check times out, or OnKillEnemy finds no
 * enemies left, the check kills the remaining enemies. OnProgressMap then tweens the map, restores
 * some health and starts the next wave when the tween completes. The class also fills leaderboard
 * labels with random names from a fixed list and reshuffles them on a repeating timer.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public enum SpinnerType {
    Basic, Double, Long, Pointed
}

public class GameController : MonoBehaviour {

    /// <summary>
    /// Set by the first GameController whose Start runs; later ones leave it unchanged.
    /// </summary>
    public static GameController instance;
    public int Coins;
    public string Nickname = "Guest";

    public GameObject[] _enemyPrefabs;
    public GameObject[] _spinnerPrefabs;
    public GameObject _map;

    private GameObject _currentSpinner;
    private bool _checkingEnemies = false;
    private int _killedEnemies = 0;
    private bool _paused = false;
    private int _mapDirection = -1;

    void Start() {
        if (instance == null) {
            instance = this;
        }
    }

    /// <summary>
    /// Falls back to the AdMob banner when the Facebook banner fails to load.
    /// </summary>
    public void OnFacebookBannerFailedToLoad() {
        AdmobLibrary.instance.ShowBanner();
    }

    void Update() {
        // In Unity, Android's back button arrives as Escape, so pressing back quits the app.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }

    /// <summary>
    /// Replaces any current spinner with the prefab at index 0 to 3, in enum order, placed 2.8
    /// units below the camera and tinted with col. Adding 10 on z moves it 10 units past the
    /// camera's depth.
    /// </summary>
    public void ChangeSpinner(SpinnerType type, Color col) {
        if (_currentSpinner != null) {
            Destroy(_currentSpinner);
        }
        if (type == SpinnerType.Basic) {
            _currentSpinner = Instantiate(_spinnerPrefabs[0], Camera.main.transform.position + Vector3.down * 2.8f, Quaternion.identity);
        } else if (type == SpinnerType.Double) {
            _currentSpinner = Instantiate(_spinnerPrefabs[1], Camera.main.transform.position + Vector3.down * 2.8f, Quaternion.identity);
        } else if (type == SpinnerType.Long) {
            _currentSpinner = Instantiate(_spinnerPrefabs[2], Camera.main.transform.position + Vector3.down * 2.8f, Quaternion.identity);
        } else if (type == SpinnerType.Pointed) {
            _currentSpinner = Instantiate(_spinnerPrefabs[3], Camera.main.transform.position + Vector3.down * 2.8f, Quaternion.identity);
        }
        _currentSpinner.GetComponent<Spinner>().SetColor(col);
        _currentSpinner.transform.position += Vector3.forward * 10f;
    }

    /// <summary>
    /// Spawns only while a spinner exists, and type must be a valid index into _enemyPrefabs. For
    /// example, an enemy at the spinner's depth and 1 unit above it is pushed 1.5 down and ends 0.5
    /// below it.
    /// </summary>
    public void SpawnEnemy(int type, Vector2 position) {
        if (_currentSpinner) {
            GameObject enemy = Instantiate(_enemyPrefabs[type], position, Quaternion.identity);        
            // buggy enemies can't spawn near the spinner
            if (Vector3.Distance(enemy.transform.position, _currentSpinner.transform.position) < 1.5f) {
                enemy.transform.position += Vector3.down * 1.5f;
            }
        }
    }

    public void OnPause() {
        // Each call flips the pause state and passes the new value to every enemy tagged "Enemy"
        // and to the spinner.
        _paused = !_paused;
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < enemies.Length; i++) {
            enemies[i].GetComponent<Enemy>().OnPause(_paused);
        }

        if (_currentSpinner != null) {
            _currentSpinner.GetComponent<Spinner>().OnPause(_paused);
        }
    }

    public void StartGame() {
        ChangeSpinner(SpinnerType.Basic, Color.white);
        SpawnRandomEnemies();
    }

    /// <summary>
    /// Eight spawns are staggered from 0 to 1.15 s, and the wave check follows 8 s after this call.
    /// </summary>
    public void SpawnRandomEnemies() {
        StartCoroutine(StartEnemyDelayed(0f));
        StartCoroutine(StartEnemyDelayed(0.15f));
        StartCoroutine(StartEnemyDelayed(0.3f));
        StartCoroutine(StartEnemyDelayed(0.45f));
        StartCoroutine(StartEnemyDelayed(0.7f));
        StartCoroutine(StartEnemyDelayed(0.85f));
        StartCoroutine(StartEnemyDelayed(1f));
        StartCoroutine(StartEnemyDelayed(1.15f));
        StartCoroutine(CheckEnemies(8f));
    }

    IEnumerator CheckEnemies(float delay = 8f) {
        // While a check is already waiting, a new call ends at once. An early 2 s check from
        // OnKillEnemy is therefore ignored while the wave's 8 s check is pending, and the reverse
        // also holds.
        if (!_checkingEnemies) {
            _checkingEnemies = true;
            yield return new WaitForSeconds(delay);
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            for (int i = 0; i < enemies.Length; i++) {
                enemies[i].GetComponent<Enemy>().OnKill();
            }
            // Without a spinner, as after death, the map does not move, so no new wave is started
            // from here.
            if (_currentSpinner != null) {
                OnProgressMap();
            }
            _checkingEnemies = false;
        }
    }

    /// <summary>
    /// Restores zero kills and a full green health bar, swaps in a fresh basic spinner and clears
    /// leftover enemies before starting a new wave.
    /// </summary>
    public void OnRestartGame() {
        _killedEnemies = 0;
        GUIController.instance._hpSlider.size = 1f;
        GUIController.instance._hpHandle.color = Color.green;
        ChangeSpinner(SpinnerType.Basic, Color.white);
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < enemies.Length; i++) {
            enemies[i].GetComponent<Enemy>().OnKill();
        }

        SpawnRandomEnemies();
    }

    public void OnKillEnemy() {
        _killedEnemies++;
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        if (enemies.Length == 0) {
            StartCoroutine(CheckEnemies(2f));
        }
    }

    public void OnPlayerDied() {
        // A call made after the spinner is gone does nothing, so game over is reported only for a
        // live spinner.
        if (_currentSpinner != null) {
            Destroy(_currentSpinner);
            GUIController.instance.OnGameOver(Coins, _killedEnemies);
        }
    }

    /// <summary>
    /// The map moves 8 units along _mapDirection over 5 s and flips upward once y is below -23 and
    /// downward once y is above -1, so it shuttles between those bounds. Health rises by 0.2 only
    /// if the result stays under 1. For example, 0.7 becomes 0.9, but 0.85 gets nothing.
    /// </summary>
    public void OnProgressMap() {
        if (_mapDirection == -1 && _map.transform.position.y < -23f) {
            _mapDirection = 1;
        } else if (_mapDirection == 1 && _map.transform.position.y > -1f) {
            _mapDirection = -1;
        }
        _map.transform.DOMove(_map.transform.position + _mapDirection * Vector3.up * 8f, 5f).OnComplete(SpawnRandomEnemies);
        if (GUIController.instance._hpSlider.size + 0.2f < 1f) {
            StartCoroutine(GUIController.instance.OnLifeUp());
            DOTween.To(() => GUIController.instance._hpSlider.size, x => GUIController.instance._hpSlider.size = x, GUIController.instance._hpSlider.size + 0.2f, 0.4f).OnComplete(() => {
                // After the refill the handle turns green above 0.4 and red otherwise, the same
                // threshold Spinner.OnHit uses.
                if (GUIController.instance._hpSlider.size > 0.4f) {
                    GUIController.instance._hpHandle.DOColor(Color.green, 0.2f);
                } else {
                    GUIController.instance._hpHandle.DOColor(Color.red, 0.2f);
                }
            });
        }
    }

    public IEnumerator StartEnemyDelayed(float delay) {
        yield return new WaitForSeconds(delay);
        // The prefab index is an int Random.Range, so it excludes the array length. Position is x
        // in [-2, 2] and y in [-1.5, 3] world units.
        SpawnEnemy(Random.Range(0, _enemyPrefabs.Length), Vector3.up * Random.Range(-1.5f, 3f) + Vector3.right * Random.Range(-2f, 2f));
    }

    private static readonly string[] _fakeNicknames = {
        "buyak", "KAMY", "ben", "COHR", "mubarak", "Torsk1", "polsk17", "unnamed", "Ossi", "JEFF", "justmelol", "bogdo",
        "momo", "persia", "wtfff", "tzar99", "lenin", "adam_smith", "gongora", "udearaj", "cccczzz", "omgitsme",
        "Guest", "Guest", "Guest", "Guest", "Guest", "Guest", "Guest", "Guest", "Guest", "Guest", "Guest", "Guest",
        "Guest", "Guest", "Guest", "Guest", "Guest", "Guest", "Guest", "goy", "pete97", "Guest", "Guest",
        "Guest", "Guest", "Guest", "Guest", "Guest", "Guest",
    };

    /// <summary>
    /// Labels take the form "n.  name". "Guest" appears far more often in the list than any other
    /// entry, so it is the likeliest pick.
    /// </summary>
    public void InitLeaderboard() {
        for (int i = 0; i < GUIController.instance._leaderboardNicknames.Length; i++) {
            GUIController.instance._leaderboardNicknames[i].text = (i + 1) + ".  " + _fakeNicknames[Random.Range(0, _fakeNicknames.Length)];
        }

        StartCoroutine(ShuffleLeaderboard());
    }

    /// <summary>
    /// Every 2 to 3 s, with a 75% chance, it picks a 0-based index from 1 to Length-1 and
    /// overwrites the entry just above it. Each label from that index moves up one place and is
    /// renumbered, and the last label gets a new random name. The name is recovered by splitting at
    /// '.' and dropping the two spaces. For example, "4.  ben" at index 3 becomes "3.  ben" at
    /// index 2. The coroutine restarts itself after each pass.
    /// </summary>
    private IEnumerator ShuffleLeaderboard() {        
        yield return new WaitForSeconds(Random.Range(2f, 3f));
        if (Random.Range(0f, 1f) < 0.75f) {
            int toReplace = Random.Range(1, GUIController.instance._leaderboardNicknames.Length);
            for (int i = toReplace; i < GUIController.instance._leaderboardNicknames.Length; i++) {
                GUIController.instance._leaderboardNicknames[i - 1].text = i + ".  " + GUIController.instance._leaderboardNicknames[i].text.Split('.')[1].Substring(2);
            }

            GUIController.instance._leaderboardNicknames[GUIController.instance._leaderboardNicknames.Length - 1].text = (GUIController.instance._leaderboardNicknames.Length) + ".  " + _fakeNicknames[Random.Range(0, _fakeNicknames.Length)];
        }
        StartCoroutine(ShuffleLeaderboard());
    }
}
