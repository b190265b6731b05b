/*
 * Loads the scene named by Name when clicked, and can show an interstitial ad first, loading the
 * scene from the ad's callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UI {
    public class LoadScene : MonoBehaviour, IPointerClickHandler {
        public string Name;

        public bool showAds = false;

        public bool ignorePointer = false;

        public void OnPointerClick(PointerEventData eventData) {
            print("OnPointerClick");
            if (ignorePointer) {
                print("ignoring pointer");
                return;
            }
            // Without an AdsManager instance the scene loads at once, even if showAds is set.
            if (showAds && ADS.AdsManager.Instance != null) {
                print("will show Ads");
                // Load(bool) is the ad callback; it ignores the success flag and loads the scene
                // either way.
                ADS.AdsManager.Instance.ShowInterstitial(Load);
            }
            else {
                print("will not show Ads");
                Load(false);
            }
        }

        public void Load() {
            SceneManager.LoadScene(Name);
        }

        public void Load(bool success) {
            SceneManager.LoadScene(Name);
        }
    }
}
