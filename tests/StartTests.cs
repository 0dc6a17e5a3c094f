/*
 * Checks startup: the black overlay and first dialog, interstitial loading by both ad networks,
 * and how the remote config fetched through ParseController chooses between the cross-promotion
 * dialog and the banner. Tests that change the config set ParseController._configObjectId before
 * waiting, and read their results from the Log text, counting entries with Count.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest {
    [Fact]
    public void OverlayFadesInNicknameDialogOpensAndBothNetworksLoadAnInterstitial() {
        Run("wait 1.5");
        // After 1.5 s the overlay alpha is 0.5 and the first dialog is at full scale.
        Assert.Equal(0.5f, Gui._blackOverlay.GetComponent<Image>().color.a);
        Assert.Equal(1f, Gui._firstDialog.transform.localScale.x);
        Assert.True(AdmobLibrary.instance.IsInterstitialLoaded());
        Assert.True(FacebookAudienceNetworkController.instance.IsInterstitialLoaded());
    }

    [Fact]
    public void FailedAudienceNetworkLoadAsksAdMobForAnother() {
        // Blanking the Audience Network's Interstitial makes its load fail, and AdMob is then
        // expected to be asked a second time.
        Blank(Find<FacebookAudienceNetworkController>("FacebookAudienceNetworkController"), "Interstitial");
        Run("wait 1");
        Assert.False(FacebookAudienceNetworkController.instance.IsInterstitialLoaded());
        Assert.Contains("Interstitial ad failed to load", Log);
        Assert.Equal(2, Count("AdMob interstitial requested"));
    }

    [Fact]
    public void RemoteConfigOpensTheCrossDialogWithItsText() {
        // The default config opens the cross dialog, and while that dialog is showing no banner is
        // logged.
        WaitFor(() => Gui._crossDialog.activeSelf);
        Assert.Equal("Try our new puzzle game!", Gui._crossText.text);
        Assert.DoesNotContain("AdMob banner shown", Log);
    }

    [Fact]
    public void RemoteConfigWithoutCrossShowsTheBanner() {
        // A temporary folder holds Config/NoCross.json with cross_show false; PARSE_DATA points at
        // it while waiting and is restored afterwards so later tests read their usual data.
        string folder = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(folder, "Config"));
        File.WriteAllText(Path.Combine(folder, "Config", "NoCross.json"), "{ \"cross_show\": false, \"cross_text\": \"\", \"cross_url\": \"\" }");
        Find<ParseController>("ParseController")._configObjectId = "NoCross";
        string data = System.Environment.GetEnvironmentVariable("PARSE_DATA");
        System.Environment.SetEnvironmentVariable("PARSE_DATA", folder);
        WaitFor(() => Log.Contains("AdMob banner shown"));
        System.Environment.SetEnvironmentVariable("PARSE_DATA", data);
        Assert.Contains("AdMob banner shown", Log);
        Assert.False(Gui._crossDialog.activeSelf);
    }

    [Fact]
    public void UnknownConfigLogsTheErrorAndShowsNeither() {
        Find<ParseController>("ParseController")._configObjectId = "Unknown";
        // An unknown object id logs a Parse error with "Object not found", and even after an extra
        // second neither the cross dialog nor the banner appears.
        WaitFor(() => Log.Contains("Parse error"));
        Run("wait 1");
        Assert.Contains("Object not found", Log);
        Assert.False(Gui._crossDialog.activeSelf);
        Assert.DoesNotContain("AdMob banner shown", Log);
    }

    [Fact]
    public void CrossDialogAcceptOpensItsUrlAndCloseShowsTheBanner() {
        WaitFor(() => Gui._crossDialog.activeSelf);
        // Accepting closes the dialog, opens the configured URL and then shows the banner.
        Run("tap OnAcceptCrossDialog", "wait 0.1");
        Assert.False(Gui._crossDialog.activeSelf);
        Assert.Contains("OpenURL https://play.example/puzzle", Log);
        Assert.Contains("AdMob banner shown", Log);

        // After a reload, closing the dialog instead of accepting also shows the banner, bringing
        // the banner count to 2 while the OpenURL count stays at 1.
        Scene.Load();
        WaitFor(() => Gui._crossDialog.activeSelf);
        Run("tap OnCloseCrossDialog", "wait 0.1");
        Assert.False(Gui._crossDialog.activeSelf);
        Assert.Equal(2, Count("AdMob banner shown"));
        Assert.Equal(1, Count("OpenURL"));
    }
}
