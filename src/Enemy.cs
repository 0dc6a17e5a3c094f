/*
 * Drives one enemy. It scales in from zero, then keeps aiming a laser at the object tagged Player
 * and raycasts along that line, calling Spinner.OnHit on any Player collider it crosses. Hits
 * taken through OnHit push it back and award coins through GameController, with feedback through
 * GUIController. The last hit fades it out, informs GameController and destroys it. OnPause only
 * skips shots; the attack timer keeps running.
 */
using DG.Tweening;
using UnityEngine;

public class Enemy : MonoBehaviour {
    
    public int Type;
    public SpriteRenderer _laserHead;
    public SpriteRenderer _laserBeam;
    public SpriteRenderer _enemySprite;

    public int Hits = 1;
    public float AttackRate = 2f;

    private Rigidbody2D _rb;
    private GameObject _player;
    private bool _paused;
    /// <summary>
    /// This buffer is reused for every laser raycast, so each shot checks at most 32 hits.
    /// </summary>
    private RaycastHit2D[] _hits;

    private void Start()
    {
        _rb = GetComponent<Rigidbody2D>();
        _player = GameObject.FindGameObjectWithTag("Player");

        _hits = new RaycastHit2D[32];

        _enemySprite.transform.localScale = Vector3.zero;
        _enemySprite.transform.DOScale(1.0f, 0.3f);

        StartCoroutine(OnAttack());
    }

    public void OnPause(bool p) {
        _paused = p;
    }

    public System.Collections.IEnumerator OnAttack()
    {
        // With the default AttackRate of 2, the wait is drawn from 0 to 4 seconds.
        yield return new WaitForSeconds(Random.Range(AttackRate - 2.0f,AttackRate + 2.0f));

        if (_player != null && !_paused)
        {
            // The direction is taken now, before the 0.2 second aim tween, so the shot goes where
            // the player stood when the aim began.
            var targetDirection = _player.transform.position - transform.position;
            var angle = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;
            Quaternion rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
            
            _laserHead.DOFade(1.0f, 0.2f).OnComplete(()=> {
                _laserHead.DOFade(0.0f, 0.2f);
            });
            
            _laserHead.transform.DOLocalRotateQuaternion(rotation, 0.2f).OnComplete(() => {
                _laserBeam.color = Color.white;
                _laserBeam.DOFade(0.0f,0.3f);
                _laserBeam.transform.DOPunchScale(Vector3.one*1.1f,0.2f,10,1);

                // The ray starts at the enemy and has no length limit, so any Player collider on
                // the line is hit, whatever lies in front of it.
                var hitCount = Physics2D.RaycastNonAlloc(transform.position, targetDirection, _hits);
                for (var i = 0; i < hitCount; i++)
                    if (_hits[i].collider.CompareTag("Player"))
                        _hits[i].collider.GetComponent<Spinner>().OnHit();
            });
        }

        // Each shot starts a fresh coroutine, so attacks go on, paused or not, until the
        // GameObject is destroyed.
        StartCoroutine(OnAttack());
    }

    public void OnHit(Vector2 direction)
    {
        // Only the hit that brings Hits to exactly 0 kills and pays 3 coins. Every other hit pays
        // 1, and a dying enemy takes no more hits.
        if (Hits <= 0)
        {
            return;
        }
        Hits--;
        // With Hits starting at 3, the first two hits pay 1 coin each and the third pays 3, for 5
        // in total.
        _rb.AddForce(6f * direction, ForceMode2D.Impulse);

        if (Hits == 0)
        {
            GameController.instance.Coins += 3;
            GUIController.instance.OnUpdateCoins();
            GUIController.instance.On3Point(this.transform.position);
            OnKill();
        }
        else
        {
            GameController.instance.Coins++;
            GUIController.instance.OnUpdateCoins();
            GUIController.instance.On1Point(this.transform.position);

            _enemySprite.DOColor(Color.red, 0.1f).OnComplete(() => {
                _enemySprite.DOColor(Color.white, 0.1f);
            });
        }
    }

    public void OnKill() {
        // Zeroing Hits first makes any OnHit during the 0.2 second fade return early.
        Hits = 0;
        _enemySprite.DOColor(Color.red, 0.1f);

        _enemySprite.DOFade(0.0f, 0.2f).OnComplete(() => {
            GameController.instance.OnKillEnemy();
            Destroy(gameObject);
        });
    }
}
