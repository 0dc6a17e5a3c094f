// Stand-in for the rest of the Audience Network SDK and its ad service, which is not rebuilt here:
// a load ends on a later frame, failing for an empty ad unit id; a shown ad is logged with its unit
// id, and a shown interstitial is closed a moment later, as a player would close it.
using System;
using UnityEngine;

namespace AudienceNetwork {
    public static class AdSettings {
        public static void AddTestDevice(string deviceID) {
            AdSettingsBridge.instance.addTestDevice(deviceID);
        }
    }

    class AdSettingsBridge : IAdSettingsBridge {
        public static readonly AdSettingsBridge instance = new AdSettingsBridge();

        public void addTestDevice(string deviceID) {
            Debug.Log("Audience Network test device: " + deviceID);
        }

        public void setUrlPrefix(string urlPrefix) {
        }
    }

    /// <summary>
    /// Callbacks reach the game only while the object the ad is registered with lives.
    /// </summary>
    public abstract class Ad {
        readonly string placementId;
        readonly string kind;
        protected GameObject registered;
        protected bool loaded;

        protected Ad(string placementId, string kind) {
            this.placementId = placementId;
            this.kind = kind;
        }

        public void Register(GameObject gameObject) {
            registered = gameObject;
        }

        protected void Load(Action didLoad, Action<string> didFail) {
            Debug.Log("Audience Network " + kind + " requested: " + placementId);
            Engine.After(0, () => {
                loaded = placementId != "";
                if (registered && loaded) {
                    didLoad?.Invoke();
                } else if (registered) {
                    didFail?.Invoke("no placement id");
                }
            });
        }

        protected bool Show(Action impression) {
            if (loaded) {
                Debug.Log("Audience Network " + kind + " shown: " + placementId);
                impression?.Invoke();
            }
            return loaded;
        }
    }

    public class AdView : Ad {
        public FBAdViewBridgeCallback AdViewDidLoad { get; set; }
        public FBAdViewBridgeErrorCallback AdViewDidFailWithError { get; set; }
        public FBAdViewBridgeCallback AdViewWillLogImpression { get; set; }
        public FBAdViewBridgeCallback AdViewDidClick { get; set; }

        public AdView(string placementId, AdSize size) : base(placementId, "banner") {
        }

        public void LoadAd() => Load(() => AdViewDidLoad?.Invoke(), error => AdViewDidFailWithError?.Invoke(error));
        public bool Show(double y) => Show(() => AdViewWillLogImpression?.Invoke());
    }

    public class InterstitialAd : Ad {
        public FBInterstitialAdBridgeCallback InterstitialAdDidLoad { get; set; }
        public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError { get; set; }
        public FBInterstitialAdBridgeCallback InterstitialAdWillLogImpression { get; set; }
        public FBInterstitialAdBridgeCallback InterstitialAdDidClose { get; set; }
        public FBInterstitialAdBridgeCallback InterstitialAdDidClick { get; set; }

        public InterstitialAd(string placementId) : base(placementId, "interstitial") {
        }

        public void LoadAd() => Load(() => InterstitialAdDidLoad?.Invoke(), error => InterstitialAdDidFailWithError?.Invoke(error));

        public bool Show() {
            bool shown = Show(() => InterstitialAdWillLogImpression?.Invoke());
            if (shown) {
                loaded = false;
                Engine.After(1f, () => {
                    if (registered) {
                        InterstitialAdDidClose?.Invoke();
                    }
                });
            }
            return shown;
        }
    }
}
