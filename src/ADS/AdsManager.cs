/*
 * Keeps one Google Mobile Ads interstitial loaded and shows a bottom banner on request, from a
 * single object that survives scene loads. Start lets only the first instance register as
 * Instance, initializes the SDK with the Android app id and requests the first interstitial.
 * ShowInterstitial shows a loaded ad and stores the caller's callback; when the ad closes,
 * HandleOnAdClosed destroys it, requests the next one and calls back with true, while each refusal
 * calls back with false at once. TryShowInterstitial adds a 120 second gap between shows. Each ad
 * request first checks IAP.AdsWatcher, and AdsWatcher messages tear down current ads once ads are
 * disabled.
 */
using System;
using GoogleMobileAds.Api;
using MessageSystem;
using UnityEngine;

namespace ADS {
    public class AdsManager : MessagingBehaviour {
        /// <summary>
        /// Set only by the first instance to run Start, and cleared only by that same instance in
        /// OnDestroy.
        /// </summary>
        public static AdsManager Instance;

        public string androidApp = "YOUR_ADMOB_ANDROID_APP_ID";
        public string iosApp = "YOUR_ADMOB_IOS_APP_ID";

        public string adsBanner = "YOUR_ADMOB_ANDROID_BANNER_UNIT_ID";
        public string adsBannerIOS = "YOUR_ADMOB_IOS_BANNER_UNIT_ID";

        public string adsInterstitial = "YOUR_ADMOB_ANDROID_INTERSTITIAL_UNIT_ID";
        public string adsInterstitialIOS = "YOUR_ADMOB_IOS_INTERSTITIAL_UNIT_ID";

        private BannerView bannerView;
        private InterstitialAd interstitial;

        public string AppodealKey = "YOUR_APPODEAL_APP_KEY";

        /// <summary>
        /// Replaced on every ShowInterstitial call outside the editor, and called with true once
        /// the shown ad closes.
        /// </summary>
        private Action<bool> interstitialCallback;
        /// <summary>
        /// Starts at 0, so a TryShowInterstitial at Time.time 50 gives a delta of 50 and is
        /// refused.
        /// </summary>
        public float lastTimeInterstitialShown = 0f;

        void Start() {
            if (Instance != null) {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);

            MobileAds.Initialize(androidApp);

            RequestInterstitial();
        }

        /// <summary>
        /// A duplicate destroyed in Start fails this check, so it cannot clear the registered
        /// Instance or its ads.
        /// </summary>
        private void OnDestroy() {
            if (Instance == this) {
                Instance = null;

                if (bannerView != null) {
                    bannerView.Destroy();
                    bannerView = null;
                }

                if (interstitial != null) {
                    interstitial.Destroy();
                    interstitial = null;
                }
            }
        }

        public void RequestBanner() {
            print("Trying to show ads banner");
            if (IAP.AdsWatcher.IsAdsDisabled()) {
                print("ADS is disabled, skip");
                return;
            }

            print("ADS is not disabled, asking to show a banner");
            // A banner from an earlier call is destroyed before the new one is made.
            HideBanner();
            bannerView = new BannerView(adsBanner, AdSize.Banner, AdPosition.Bottom);

            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
        }

        public void HideBanner() {
            if (bannerView != null) {
                bannerView.Destroy();
            }
        }

        private void Changed(object o, EventArgs args) {
            MessageManager.Dispatch(this);
        }

        [Subscribe]
        public void OnAdsWatcherChange(IAP.AdsWatcher watcher) {
            // Removes a banner already on screen, and a loaded interstitial, once ads are turned
            // off.
            if (watcher.isAdsDisabled && bannerView != null) {
                bannerView.Destroy();
            }
            if (watcher.isAdsDisabled && interstitial != null) {
                interstitial.Destroy();
                interstitial = null;
            }
        }

        void RequestInterstitial() {
            if (IAP.AdsWatcher.IsAdsDisabled()) {
                return;
            }

            interstitial = new InterstitialAd(adsInterstitial);
            // An interstitial shows once: closing it destroys it and requests a new one.
            interstitial.OnAdClosed += HandleOnAdClosed;

            AdRequest request = new AdRequest.Builder().Build();
            interstitial.LoadAd(request);
        }

        /// <summary>
        /// Example: last show at 30 and now 200 gives a delta of 170, which exceeds 120, so a show
        /// is attempted; at 100 the delta is 70 and false is returned.
        /// </summary>
        public void TryShowInterstitial(Action<bool> callback) {
            var timeDelta = Time.time - lastTimeInterstitialShown;

            if (timeDelta > 120f) { // 2 minutes
                ShowInterstitial(callback);
            } else {
                callback(false);
            }
        }

        public void ShowInterstitial(Action<bool> callback) {
            if (Application.isEditor) {
                callback(false);

                return;
            }

            interstitialCallback = callback;
            if (interstitial != null && interstitial.IsLoaded()) {
                // Recorded only when Show is reached, so failed attempts do not start the waiting
                // period.
                lastTimeInterstitialShown = Time.time;
                interstitial.Show();
            } else {
                callback(false);
            }
        }

        void OnInterstitialDone() {
            if (interstitialCallback != null) {
                interstitialCallback(true);
            }
        }

        /// <summary>
        /// Attached to OnAdClosed in RequestInterstitial, so it runs when a loaded ad is dismissed.
        /// </summary>
        public void HandleOnAdClosed(object sender, EventArgs eventArgs) {
            print("onInterstitialClosed");

            // Requests the next ad before reporting back, so it can be ready for the next
            // TryShowInterstitial.
            interstitial.Destroy();
            RequestInterstitial();

            OnInterstitialDone();
        }
    }
}
