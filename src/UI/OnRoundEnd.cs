/*
 * Counts finished rounds in PlayerPrefs each time the object is enabled. After a delay, it shows
 * the rate-us window on the first and fifth rounds. On other rounds it shows an interstitial ad,
 * unless ads are disabled or no AdsManager exists.
 */
using System.Collections;
using ADS;
using UnityEngine;

namespace UI
{
    public class OnRoundEnd : MonoBehaviour
    {
        private const string RoundsCountPrefsKey = "roundsPlayedCount";
        public GameObject RateUsWindow;

        private int _roundsCount;

        public float delay = 1;

        private void OnEnable()
        {
            // Restarts the flow if the object is enabled again while an earlier one is still
            // waiting.
            StopAllCoroutines();

            _roundsCount = PlayerPrefs.GetInt(RoundsCountPrefsKey, 0);
            _roundsCount++;
            PlayerPrefs.SetInt(RoundsCountPrefsKey, _roundsCount);

            StartCoroutine(ShowFlow());
        }

        private void OnDisable()
        {
            // Disabling before the delay ends cancels the window or ad, though the round has
            // already been counted.
            StopAllCoroutines();
        }

        private IEnumerator ShowFlow()
        {
            yield return new WaitForSeconds(delay);

            if (_roundsCount == 1 || _roundsCount == 5)
            {
                Instantiate(RateUsWindow);
                yield break;
            }

            if (IAP.AdsWatcher.Instance != null && IAP.AdsWatcher.Instance.isAdsDisabled)
                yield break;

            if (AdsManager.Instance == null) yield break;

            print("will show Ads");
            AdsManager.Instance.ShowInterstitial(OnAdsShown);
        }

        private void OnAdsShown(bool success)
        {
            if (success && IAP.AdsWatcher.Instance != null)
            {
                IAP.AdsWatcher.Instance.OnInterstitialShown();
            }
        }
    }
}
