/*
 * Counts the interstitial ads shown and remembers whether ads were bought off, keeping both in
 * PlayerPrefs. AdsWatcher keeps one instance alive across scenes and destroys later copies.
 * ADSWatcherActions gives scene objects methods that forward to that instance when it exists.
 */
using MessageSystem;
using UnityEngine;

namespace IAP
{
    public class AdsWatcher : MonoBehaviour
    {
        public static AdsWatcher Instance;
        public GameObject window;
        public int shownTimes = 0;
        public bool isAdsDisabled = false;

        public string keyShownTimes = "InterstitialShownTimes";

        public string keyIsADSDisabled = "IsADSDisabled";

        public static bool IsAdsDisabled()
        {
            return Instance != null && Instance.isAdsDisabled;
        }

        // Start is called before the first frame update
        void Start()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
            
            // A first run starts the count at 2, so the very first interstitial brings it to 3 and
            // opens the window. After that the window opens on every third one (6, 9, ...) unless
            // ads are disabled.
            shownTimes = PlayerPrefs.GetInt(keyShownTimes, 2);
            isAdsDisabled = PlayerPrefs.GetInt(keyIsADSDisabled, 0) > 0;
        }

        public void OnAdsDisable()
        {
            print("OnAdsDisable");
            isAdsDisabled = true;
            PlayerPrefs.SetInt(keyIsADSDisabled, 1);
            
            MessageManager.Dispatch(this);
        }

        public void OnInterstitialShown()
        {
            shownTimes++;
            PlayerPrefs.SetInt(keyShownTimes, shownTimes);

            if (shownTimes % 3 == 0 && !isAdsDisabled)
            {
                Instantiate(window);
            }
        }
    }

    public class ADSWatcherActions : MonoBehaviour
    {
        public void OnAdsDisableBought()
        {
            if (AdsWatcher.Instance != null)
            {
                AdsWatcher.Instance.OnAdsDisable();
            }
        }

        public void OnInterstitialShown()
        {
            if (AdsWatcher.Instance != null)
            {
                AdsWatcher.Instance.OnInterstitialShown();
            }
        }

    }
}
