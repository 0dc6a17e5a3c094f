/*
 * Serves Facebook Audience Network banner and interstitial ads. Awake registers test devices and
 * picks one of three ID sets at random. Unlike the AdMob side, nothing is preloaded, so
 * LoadInterstitial must be called and must succeed before ShowInterstitial shows anything. Two
 * flags track load state and change only in the SDK callbacks. The GameObject passed to
 * LoadInterstitial or ShowBanner gets failure and close notices through SendMessage.
 */
using UnityEngine;
using System;
using AudienceNetwork;

public class FacebookAudienceNetworkController : MonoBehaviour {

    public static FacebookAudienceNetworkController instance;

    public string fanBannerIdPelravio;
    public string fanBannerIdTelsanex;
    public string fanBannerIdJose;

    public string fanInterstitialIdPelravio;
    public string fanInterstitialIdTelsanex;
    public string fanInterstitialIdJose;

    public string[] fanTestDevices;

    /// <summary>
    /// These flags are set only inside the SDK callbacks; IsBannerLoaded and IsInterstitialLoaded
    /// just report them.
    /// </summary>
    bool isBannerLoaded = false;
    bool isInterstitialLoaded = false;

    string bannerId;
    string interstitialId;

    AdView banner;
    InterstitialAd interstitial;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Every listed device is registered, with no test-mode switch like the one on the AdMob
        // side.
        foreach (string s in fanTestDevices)
        {
            AdSettings.AddTestDevice(s);
        }
        

        bannerId = fanBannerIdJose;
        interstitialId = fanInterstitialIdJose;

        float rand = UnityEngine.Random.Range(0, 1f);

        // Same account split as the AdMob side: below 0.2 picks Pelravio, between 0.2 and 0.45
        // picks Telsanex, and anything else keeps Jose.
        if (rand > 0.2f && rand < 0.45f)
        {
            interstitialId = fanInterstitialIdTelsanex;
            bannerId = fanBannerIdTelsanex;
        }
        else if (rand < 0.2f)
        {
            interstitialId = fanInterstitialIdPelravio;
            bannerId = fanBannerIdPelravio;
        }

    }

    public void LoadInterstitial(GameObject caller = null)
    {
        // Each call replaces the previous ad object. The callbacks below capture this call's
        // caller, so notices go to whoever requested the latest load.
        interstitial = new InterstitialAd(interstitialId);
        interstitial.Register(this.gameObject);

        interstitial.InterstitialAdDidLoad = (delegate ()
        {
            isInterstitialLoaded = true;
        });

        interstitial.InterstitialAdDidFailWithError = (delegate (string error)
        {
            Debug.Log("========= FAN ========    Interstitial ad failed to load with error: " + error);
            isInterstitialLoaded = false;

            if (caller != null)
            {
                caller.SendMessage("OnInterstitialAdFailedToLoad", new object[] { "fan", error });
            }
        });

        interstitial.InterstitialAdWillLogImpression = (delegate ()
        {
        });

        // A close after a click finds the flag cleared and sends nothing more.
        interstitial.InterstitialAdDidClose = (delegate ()
        {
            if(caller != null && isInterstitialLoaded)
            {
                caller.SendMessage("OnInterstitialAdClosed");
            }

            isInterstitialLoaded = false;
        });

        interstitial.InterstitialAdDidClick = (delegate ()
        {
            // The caller treats a click as the end of the ad and gets OnInterstitialAdClosed right
            // away, not after the ad closes.
            isInterstitialLoaded = false;

            if (caller != null)
            {
                caller.SendMessage("OnInterstitialAdClosed");
            }
        });

        interstitial.LoadAd();

    }

    public void ShowInterstitial()
    {
        // When no ad is ready, this does nothing and starts no new load.
        if (isInterstitialLoaded)
        {
            interstitial.Show();
        }
    }

    public void ShowBanner(GameObject caller)
    {
        // The banner is shown at position 0, and only from the load callback, once loading has
        // succeeded.
        banner = new AdView(bannerId, AdSize.BANNER_HEIGHT_90);
        banner.Register(this.gameObject);

        banner.AdViewDidLoad = (delegate ()
        {
            Debug.Log("====== FAN =======    Facebook banner ad loaded");
            isBannerLoaded = true;
            if (!banner.Show(0))
            {
                Debug.Log("======== FAN =======      Facebook banner ad failed to show up");
            }
        });

        banner.AdViewDidFailWithError = (delegate (string err)
        {
            isBannerLoaded = false;

            Debug.Log("====== FAN =======    Facebook ad failed to load: " + err);

            // The caller learns of a banner failure only through this message; a successful load
            // sends it nothing.
            caller.SendMessage("OnFacebookBannerFailedToLoad");

        });

        banner.AdViewWillLogImpression = (delegate ()
        {
        });

        banner.AdViewDidClick = (delegate ()
        {
        });

        banner.LoadAd();

    }

    public bool IsBannerLoaded()
    {
        return isBannerLoaded;
    }

    public bool IsInterstitialLoaded()
    {
        return isInterstitialLoaded;
    }

}
