/*
 * Serves AdMob banner and interstitial ads from one of three sets of unit IDs, chosen at random
 * once in Awake. Awake also starts loading the first interstitial, so ShowInterstitial and
 * IsInterstitialLoaded depend on Awake having run. Each LoadInterstitial builds a fresh ad and
 * subscribes the handlers below to it. The GameObject last passed to ShowInterstitial gets
 * OnInterstitialAdClosed or OnInterstitialAdFailedToLoad through SendMessage.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobLibrary : MonoBehaviour {

    /// <summary>
    /// Only the first Awake sets this; later instances still run but leave it pointing at the first
    /// one.
    /// </summary>
    public static AdmobLibrary instance;

    public bool testMode = false;
    public string admobBannerIdPelravio;
    public string admobBannerIdTelsanex;
    public string admobBannerIdJose;

    public string admobInterstitialIdPelravio;
    public string admobInterstitialIdTelsanex;
    public string admobInterstitialIdJose;

    /// <summary>
    /// Each ID is added to every banner and interstitial request, but only while testMode is true.
    /// </summary>
    public string[] admobTestDevicesId;

    private BannerView mainBanner;
    private InterstitialAd interstitial;

    private string interstitialId;
    private string bannerId;

    /// <summary>
    /// Each ShowInterstitial call overwrites this, so only the latest caller hears about a close or
    /// failure.
    /// </summary>
    private GameObject lastCaller;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        bannerId = admobBannerIdJose;
        interstitialId = admobInterstitialIdJose;

        float rand = Random.Range(0,1f);

        // Picks the ad account. Below 0.2 picks Pelravio, between 0.2 and 0.45 picks Telsanex, and
        // everything else keeps Jose, so the split is roughly 20/25/55. Exactly 0.2 also stays on
        // Jose.
        if (rand > 0.2f && rand < 0.45f)
        {
            interstitialId = admobInterstitialIdTelsanex;
            bannerId = admobBannerIdTelsanex;
        }
        else if(rand<0.2f)
        {
            interstitialId = admobInterstitialIdPelravio;
            bannerId = admobBannerIdPelravio;
        }

        LoadInterstitial();

    }

    public void ShowBanner()
    {
        // Each call creates and loads a new bottom-anchored banner and replaces the reference held
        // in mainBanner.
        mainBanner = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
        AdRequest.Builder request = new AdRequest.Builder();
       
        if (testMode)
        {
            foreach (string s in admobTestDevicesId)
            {
                request.AddTestDevice(s);
            }
            
        }

        mainBanner.LoadAd(request.Build());

    }

    public void ShowInterstitial(GameObject caller)
    {
        lastCaller = caller;

        // When no ad is ready, nothing is shown and a new load starts instead. The caller hears
        // nothing more unless that load fails.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            LoadInterstitial();
        }
    }

    public void LoadInterstitial()
    {
        interstitial = new InterstitialAd(interstitialId);
        interstitial.OnAdClosed += Interstitial_OnAdClosed;
        interstitial.OnAdFailedToLoad += Interstitial_OnAdFailedToLoad;
        interstitial.OnAdLoaded += Interstitial_OnAdLoaded;
        
        AdRequest.Builder request = new AdRequest.Builder();

        if(testMode)
        {
            foreach (string s in admobTestDevicesId)
            {
                request.AddTestDevice(s);
            }

        }

        interstitial.LoadAd(request.Build());
    }

    public bool IsInterstitialLoaded()
    {
        return interstitial.IsLoaded();
    }

    void Interstitial_OnAdLoaded(object sender, System.EventArgs e)
    {
        
    }

    void Interstitial_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log("======= ADMOB ======== Interstitial failed to load: " + e.Message);

        if (lastCaller)
        {
            lastCaller.SendMessage("OnInterstitialAdFailedToLoad", new object[] { "admob", e.Message });
        }

    }

    void Interstitial_OnAdClosed(object sender, System.EventArgs e)
    {
        if (lastCaller)
        {
            lastCaller.SendMessage("OnInterstitialAdClosed");
        }
    }

   
}
