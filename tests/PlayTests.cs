/*
 * Exercises gameplay in the running scene through the shared GameTest helpers: Play starts a
 * round, Run feeds scripted input and time steps, and the tests then read player, enemy, GUI and
 * GameController state. Each test covers one loop of play: the start and leaderboard, drag control
 * of the spinner, contact with enemies, laser damage, and waves that move the map. Touch stages a
 * contact by parking an enemy at the origin and then moving it just above the player. A test that
 * needs a fresh round calls Scene.Load before calling Play again.
 */
using UnityEngine;
using Xunit;

public class PlayTests : GameTest {
    [Fact]
    public void PlayKeepsTheNicknameAndBringsASpinnerEightEnemiesAndALeaderboard() {
        Play("Ana");
        Assert.Equal("Ana", GameController.instance.Nickname);
        Assert.Equal("Basic(Clone)", Player.name);
        Assert.Equal(Color.white, Player.GetComponent<SpriteRenderer>().color);
        Assert.Equal(8, Enemies.Length);
        // The leaderboard rows are rechecked across three 3-second waits, so their format must
        // hold for the whole round and not only at the start.
        for (int wait = 0; wait < 3; wait++) {
            for (int i = 0; i < 5; i++) {
                // The pattern expects the 1-based rank, a dot, two spaces and a nickname without
                // spaces; for index 0 the text must start with "1.  ".
                Assert.Matches("^" + (i + 1) + @"\.  [^ ]+$", Gui._leaderboardNicknames[i].text);
            }
            Run("wait 3");
        }
    }

    [Fact]
    public void DragFromTheSpinnerFlicksItUpToItsTopSpeedAndADragElsewhereDoesNothing() {
        Play();
        GameObject spinner = Player;
        Rigidbody2D body = spinner.GetComponent<Rigidbody2D>();
        GameObject enemy = Enemies[0];
        // The enemy is moved away from the spinner and given a fixed collider radius, so the first
        // drag starts on the enemy and not on the player.
        enemy.transform.position = new Vector3(-2, 3, 0);
        enemy.GetComponent<Collider2D>().radius = 0.4f;
        // A drag that starts on the enemy must move neither the enemy nor the spinner.
        Run("drag " + Pixel(enemy) + " 100 1100");
        Assert.Equal(0f, enemy.GetComponent<Rigidbody2D>().velocity.magnitude);
        Assert.Equal(0f, body.velocity.magnitude);

        string at = Pixel(spinner);
        Run("drag " + at + " " + at, "drag " + at + " " + at, "wait 1");
        // Holding the pointer on the spinner sets its angular velocity to exactly 400 after 0.4 s,
        // and after a further 0.3 s it is above 400, so holding keeps spinning it up.
        Input.Set(true, Camera.main.WorldToScreenPoint(spinner.transform.position));
        Run("wait 0.4");
        Assert.Equal(400f, body.angularVelocity);
        Run("wait 0.3");
        Assert.True(body.angularVelocity > 400);
        Input.Set(false, Vector3.zero);

        // Dragging from the spinner to the same screen x at y 400 flicks it upward; after 0.2 s
        // its speed must not exceed the Spinner's _maxVelocity, and a second later its spin is
        // back at 400.
        Run("wait 1", "drag " + at + " " + at.Split(' ')[0] + " 400");
        Assert.True(body.velocity.y > 0);
        Assert.True(body.angularVelocity > 400);
        Run("wait 0.2");
        Assert.True(body.velocity.magnitude <= spinner.GetComponent<Spinner>()._maxVelocity);
        Run("wait 0.8");
        Assert.True(spinner.transform.position.y > -2.8f);
        Assert.Equal(400f, body.angularVelocity);
    }

    [Fact]
    public void HitsPayCoinsPushAndKillAndABorderTouchPulsesTheBorders() {
        Play();
        Enemy enemy = Enemies[0].GetComponent<Enemy>();
        // With a fixed radius and Hits set to 2, two touches kill the enemy: the first pays 1
        // coin, pushes it upward and leaves 1 hit, and the second brings the coins to 4.
        enemy.GetComponent<Collider2D>().radius = 0.4f;
        enemy.Hits = 2;
        Touch(enemy);
        Assert.Equal("1", Gui._coins.text);
        Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.Equal(1, enemy.Hits);

        Touch(enemy);
        Assert.Equal("4", Gui._coins.text);
        Run("wait 0.5");
        // Unity's overloaded == treats a destroyed object as null, so this checks that the enemy
        // was destroyed within 0.5 s.
        Assert.True(enemy == null);
        GameController.instance.OnPlayerDied();
        // Ending the game now shows the one killed enemy on the try-again screen.
        Assert.Equal("1", Gui._tryAgainEnemiesText.text);

        Scene.Load();
        Play();
        Transform borders = GameObject.Find("Main Camera/Borders").transform;
        // Placing the player at (2.6, -2.8) touches the borders; their x scale must grow above 1
        // within 0.1 s and be back at exactly 1 by 0.4 s.
        Player.transform.position = new Vector3(2.6f, -2.8f, 0);
        Run("wait 0.1");
        Assert.True(borders.localScale.x > 1f);
        Run("wait 0.3");
        Assert.Equal(1f, borders.localScale.x);
    }

    void Touch(Enemy enemy) {
        // Zeroing the velocity and parking the enemy at the origin for 0.1 s lets the later move
        // to half a unit above the player start from rest, away from it.
        enemy.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        enemy.transform.position = new Vector3(0, 0, 0);
        Run("wait 0.1");
        enemy.transform.position = Player.transform.position + Vector3.up * 0.5f;
        Run("wait 0.1");
    }

    [Fact]
    public void LasersLowerHealthTurnTheHandleRedAndEndTheGame() {
        Play();
        Enemy enemy = Enemies[0].GetComponent<Enemy>();
        // Each laser hit lowers the slider size by 0.1: a hit from the starting health leaves 0.9
        // with a green handle, a hit at 0.5 leaves 0.4 with a red handle, and a hit at 0.1 ends
        // the game.
        Fire(enemy);
        Assert.Equal(0.9f, Gui._hpSlider.size);
        Assert.Equal(Color.green, Gui._hpHandle.color);

        Gui._hpSlider.size = 0.5f;
        Fire(enemy);
        Assert.Equal(0.4f, Gui._hpSlider.size);
        Assert.Equal(Color.red, Gui._hpHandle.color);

        Gui._hpSlider.size = 0.1f;
        // With 7 coins and no kills, the try-again screen must show 7 and 0 after the fatal hit.
        GameController.instance.Coins = 7;
        Fire(enemy);
        Assert.Null(Player);
        Assert.Equal("7", Gui._tryAgainCoinsText.text);
        Assert.Equal("0", Gui._tryAgainEnemiesText.text);
    }

    [Fact]
    public void WavesClearEnemiesMoveTheMapHealAndTurnBackAtTheBottom() {
        Play();
        // The first wave is kept so the test can check that its objects are destroyed and not
        // merely gone from Enemies.
        GameObject[] first = Enemies;
        Gui._hpSlider.size = 0.5f;
        // After 8 s the wave is cleared and health rises from 0.5 to 0.7; 4 s later the map sits
        // at y -8, and 1 s after that a new wave of 8 enemies appears.
        Run("wait 8");
        Assert.All(first, e => Assert.True(e == null));
        Assert.Empty(Enemies);
        Assert.Equal(0.7f, Gui._hpSlider.size);
        Run("wait 4");
        Assert.Equal(-8f, GameController.instance._map.transform.position.y);
        Run("wait 1");
        Assert.Equal(8, Enemies.Length);

        // Starting from y -24, a map progress step moves the map back up to -16 and leaves health
        // at 0.85 unchanged.
        GameController.instance._map.transform.position = new Vector3(0, -24, 0);
        Gui._hpSlider.size = 0.85f;
        GameController.instance.OnProgressMap();
        Run("wait 5.5");
        Assert.Equal(-16f, GameController.instance._map.transform.position.y);
        Assert.Equal(0.85f, Gui._hpSlider.size);
    }
}
