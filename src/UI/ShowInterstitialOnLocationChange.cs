/*
 * On each LocationChanged message, waits delay seconds and then requests an interstitial ad. The
 * request is made only if ads are not disabled, an ads manager and a player exist, the player's
 * sector and location differ from the last recorded pair, and the player is safe. A successful
 * show is reported to the ads watcher.
 */
using System.Collections;
using UnityEngine;
using ADS;
using IAP;

namespace UI
{
    public class ShowInterstitialOnLocationChange : MessageSystem.MessagingBehaviour
    {
        public int sector;
        public int location;
        public float delay = 1;

        public override void OnDisable()
        {
            base.OnDisable();
            // Cancels a pending delayed attempt, so no request is made while the component is
            // disabled.
            StopAllCoroutines();
        }

        [MessageSystem.Subscribe]
        public void OnLocationChange(Controller.Game.Event e)
        {
            if (e == Controller.Game.Event.LocationChanged)
            {
                StartCoroutine(TryShow());
            }
        }

        IEnumerator TryShow()
        {
            if (AdsWatcher.Instance != null && AdsWatcher.Instance.isAdsDisabled)
            {
                yield break;
            }

            yield return new WaitForSeconds(delay);
            if (AdsManager.Instance == null)
            {
                yield break;
            }
            
            var player = Controller.Game.Instance.Player();
            if (player == null)
            {
                yield break;
            }

            if (player.sector == sector && player.location == location)
            {
                yield break;
            }
            print("will try show Ads");

            // Recorded before the safety check, so an unsafe arrival still counts and a later
            // event at the same place shows nothing.
            sector = player.sector;
            location = player.location;

            if (!player.IsSafe())
            {
                yield break;
            }

            AdsManager.Instance.TryShowInterstitial(OnAdsShown);
        }

        void OnAdsShown(bool success)
        {
            if (success && AdsWatcher.Instance != null)
            {
                AdsWatcher.Instance.OnInterstitialShown();
            }
        }
    }
}
