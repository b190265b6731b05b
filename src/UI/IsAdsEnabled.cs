/*
 * Each time the object is enabled, it fires IfDisabled or IfEnabled according to AdsWatcher's
 * current ads state.
 */
using UnityEngine;
using UnityEngine.Events;
using MessageSystem;
using IAP;

namespace UI
{
    public class IsAdsEnabled : MessagingBehaviour
    {
        public UnityEvent IfEnabled, IfDisabled;

        public override void OnEnable()
        {
            base.OnEnable();

            (AdsWatcher.Instance.isAdsDisabled ? IfDisabled : IfEnabled).Invoke();
        }
    }
}
