/*
 * Checks what follows the player's death. An interstitial is shown when one has loaded, and the
 * try-again dialog grows from scale 0 to 1 only after that. With no ads loaded, the dialog comes
 * at once. Accepting the dialog restores health, brings a fresh player clone and spawns a new
 * wave.
 */
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest {
    [Fact]
    public void LoadedInterstitialIsShownAndItsCloseBringsTheRatingDialogOnceAndTryAgain() {
        Play();
        GameController.instance.OnPlayerDied();
        // After 3.6 seconds the ad is up while the dialog is still at scale 0.
        Run("wait 3.6");
        Assert.Contains("Audience Network interstitial shown", Log);
        Assert.Equal(0f, Gui._tryAgainDialog.transform.localScale.x);
        Run("wait 1.5");
        Assert.Equal(1f, Gui._tryAgainDialog.transform.localScale.x);
        // The rating request is counted by its log line and must appear once.
        Assert.Equal(1, Count("showAfter(0)"));

        Run("tap OnTryAgainAccept", "wait 2");
        GameController.instance.OnPlayerDied();
        Run("wait 5");
        Assert.Contains("AdMob interstitial shown", Log);
        Assert.Equal(1f, Gui._tryAgainDialog.transform.localScale.x);
        // The second death shows another ad and the dialog again, but the count stays at 1, so the
        // rating is asked only once.
        Assert.Equal(1, Count("showAfter(0)"));
    }

    [Fact]
    public void WithNoAdLoadedTryAgainComesAtOnce() {
        // Empty interstitial ids mean neither network loads an ad.
        Blank(Find<AdmobLibrary>("AdmobLibrary"), "Interstitial");
        Blank(Find<FacebookAudienceNetworkController>("FacebookAudienceNetworkController"), "Interstitial");
        Play();
        GameController.instance.OnPlayerDied();
        Run("wait 3.9");
        Assert.DoesNotContain("interstitial shown", Log);
        Assert.Equal(1f, Gui._tryAgainDialog.transform.localScale.x);
    }

    [Fact]
    public void TryAgainRestoresHealthWithANewSpinnerAndANewWave() {
        Blank(Find<AdmobLibrary>("AdmobLibrary"), "Interstitial");
        Blank(Find<FacebookAudienceNetworkController>("FacebookAudienceNetworkController"), "Interstitial");
        Play();
        GameObject[] old = Enemies;
        // The health bar and handle are damaged first, so the asserts below can only pass if the
        // restart resets them.
        Gui._hpSlider.size = 0.3f;
        Gui._hpHandle.color = Color.red;
        GameController.instance.OnPlayerDied();
        Run("wait 4", "tap OnTryAgainAccept", "wait 2");
        Assert.Equal(1f, Gui._hpSlider.size);
        Assert.Equal(Color.green, Gui._hpHandle.color);
        Assert.Equal("Basic(Clone)", Player.name);
        // Destroyed objects compare equal to null through Object's == operator, so every old enemy
        // must have been destroyed.
        Assert.All(old, e => Assert.True(e == null));
        Assert.Equal(8, Enemies.Length);
    }
}
