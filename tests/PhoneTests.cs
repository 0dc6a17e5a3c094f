/*
 * Drives the game's phone integrations through host commands and checks the platform calls they
 * write to the log. It covers the rating dialog's toasts, the share intent, analytics session
 * handling, the banner fallback to AdMob and the back key. Some cases reload the scene mid-test to
 * start over with changed settings.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PhoneTests : GameTest {
    [Fact]
    public void RatingDialogThanksANegativeReviewAndAsksForARatingOtherwise() {
        Run("wait 1");
        FiveStarLibrary.instance.ShowDialog();
        Run("java onNegativeReview 2");
        Assert.Contains("Toast.makeText(com.unity3d.player.UnityPlayer.currentActivity, Thank you so much for your rating, 0).show()", Log);
        Assert.True(FiveStarLibrary.instance.IsNegative());
        Run("java onReview 5");
        Assert.DoesNotContain("Rate us In Google Play, 0).show()", Log);

        // The scene is reloaded, so the earlier negative review no longer holds and the next
        // review asks for a store rating.
        Scene.Load();
        Run("wait 1");
        FiveStarLibrary.instance.ShowDialog();
        Run("java onReview 5");
        Assert.Contains("Rate us In Google Play, 0).show()", Log);

        Scene.Load();
        Run("wait 1");
        FiveStarLibrary.instance.ShowDialog();
        string language = Environment.GetEnvironmentVariable("LANG");
        // The stub's systemLanguage reads Spanish for any LANG value starting with "es". LANG is
        // restored right after the review, so later tests see the old value.
        Environment.SetEnvironmentVariable("LANG", "es_ES.UTF-8");
        Run("java onReview 5");
        Environment.SetEnvironmentVariable("LANG", language);
        Assert.Contains("Vótanos en Google Play, 0).show()", Log);
    }

    [Fact]
    public void ShareSendsTheSubjectAndTheStoreLink() {
        // The store link arrives from a web request on another thread, so frames run until it is
        // set, for at most 300 frames.
        WaitFor(() => !string.IsNullOrEmpty(Gui._playStoreLink));
        Run("tap OnShare");
        // The expected link is read from the same stub file the game loads, so the assert follows
        // that file.
        string link = File.ReadAllText(Path.Combine(Root, "stubs", "storelink", "fidgetstorelink.txt"));
        Assert.Matches(@"Intent\.putExtra\(null, Play .+!\)", Log);
        Assert.Contains("Google Play Store - " + link + ")", Log);
        Assert.Contains("currentActivity.startActivity(android.content.Intent.createChooser(android.content.Intent, Share Via))", Log);
    }

    [Fact]
    public void AnalyticsStartsWithAKeyAndFollowsTheSession() {
        Run("wait 0.1");
        Assert.Contains("FlurryAgent.init(com.unity3d.player.UnityPlayer.currentActivity, placeholder-api-key)", Log);
        Run("java onSessionStarted");
        Assert.True(FlurryLibrary.instance.IsSessionActive());
        Run("pause");
        Assert.Contains("FlurryAgent.isSessionActive()", Log);
        // Pausing checks whether the session is active but must not end it.
        Assert.DoesNotContain("onEndSession", Log);
        Run("resume");
        Assert.Contains("FlurryAgent.onStartSession(com.unity3d.player.UnityPlayer.currentActivity)", Log);

        Scene.Load();
        // The key is changed before any frame runs, so the first init sees it. A count of 1 means
        // only the first scene's init reached the platform call.
        Find<FlurryLibrary>("FlurryLibrary").apiKey = "not_set";
        Run("wait 0.1");
        Assert.Contains("Error: Flurry API key not set!", Log);
        Assert.Equal(1, Count("FlurryAgent.init"));
    }

    [Fact]
    public void AudienceNetworkBannerShowsOrFallsBackToAdMob() {
        Run("wait 0.1");
        FacebookAudienceNetworkController.instance.ShowBanner(GameController.instance.gameObject);
        Run("wait 0.1");
        Assert.Contains("Audience Network banner shown: fan-banner-", Log);

        Scene.Load();
        // With the Audience Network banner id emptied, its load fails and the AdMob banner is
        // shown instead.
        Blank(Find<FacebookAudienceNetworkController>("FacebookAudienceNetworkController"), "Banner");
        Run("wait 0.1");
        FacebookAudienceNetworkController.instance.ShowBanner(GameController.instance.gameObject);
        Run("wait 0.1");
        Assert.Contains("Facebook ad failed to load", Log);
        Assert.Contains("AdMob banner shown", Log);
    }

    [Fact]
    public void BackKeyQuits() {
        bool quit = false;
        // The handler is kept in a variable so it can be removed again, because the static event
        // would otherwise outlive this test.
        Action quitting = () => quit = true;
        Application.quitting += quitting;
        Run("wait 0.1", "key escape");
        Application.quitting -= quitting;
        Assert.True(quit);
    }
}
