// Stand-in for the rest of the AdMob plugin and its ad service, which is not rebuilt here: a load
// ends on a later frame, failing for an empty ad unit id; a shown ad is logged with its unit id,
// and a shown interstitial is closed a moment later, as a player would close it.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Common;
using UnityEngine;

namespace GoogleMobileAds.Api {
    public enum AdPosition {
        Bottom
    }

    public class AdSize {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest {
        public readonly List<string> TestDevices = new List<string>();

        public class Builder {
            readonly AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId) {
                request.TestDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build() => request;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs {
    }

    public class BannerView {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request) {
            // This stub's banner has no events and only logs, with no ad shown on screen; the
            // plugin's BannerView raises load and failure events.
            Engine.After(0, () => Debug.Log(adUnitId == "" ? "AdMob banner failed to load: no ad unit id" : "AdMob banner shown: " + adUnitId));
        }
    }

    public class InterstitialAd {
        readonly IInterstitialClient client = new InterstitialClient();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) {
            client.CreateInterstitialAd(adUnitId);
            client.OnAdLoaded += (sender, args) => OnAdLoaded?.Invoke(this, args);
            client.OnAdFailedToLoad += (sender, args) => OnAdFailedToLoad?.Invoke(this, args);
            client.OnAdClosed += (sender, args) => OnAdClosed?.Invoke(this, args);
        }

        public void LoadAd(AdRequest request) => client.LoadAd(request);
        public bool IsLoaded() => client.IsLoaded();
        public void Show() => client.ShowInterstitial();
    }

    /// <summary>
    /// The ad service's side of an interstitial.
    /// </summary>
    class InterstitialClient : IInterstitialClient {
        string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        /// <summary>
        /// Handlers added here are dropped, so this event never fires in the stub.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } }

        public void CreateInterstitialAd(string adUnitId) {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request) {
            Debug.Log("AdMob interstitial requested: " + adUnitId);
            Engine.After(0, () => {
                loaded = adUnitId != "";
                if (loaded) {
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                } else {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "no ad unit id" });
                }
            });
        }

        public bool IsLoaded() => loaded;

        public void ShowInterstitial() {
            Debug.Log("AdMob interstitial shown: " + adUnitId);
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Engine.After(1f, () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void DestroyInterstitial() {
            loaded = false;
        }
    }
}
