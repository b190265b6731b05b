/*
 * Shows one panel for banner ads while ads are enabled. Start keeps only the first panel, asks
 * AdsManager for a banner and records the panel's size. Destroying the registered panel clears the
 * static slot and hides the banner. When an AdsWatcher message reports ads as disabled, the panel
 * destroys itself, and OnDestroy then hides the banner.
 */
using MessageSystem;
using IAP;
using ADS;
using UnityEngine;

public class AdsBannerDisablePanel : MessagingBehaviour {

    /// <summary>
    /// Static, so a second panel removes itself and one banner is requested.
    /// </summary>
    public static AdsBannerDisablePanel Instance;

    public RectTransform Panel;

    public float defW, defH;

    private void Start()
    {
        if(Instance != null || IAP.AdsWatcher.IsAdsDisabled())
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        if (AdsManager.Instance != null)
            AdsManager.Instance.RequestBanner();

        if (Panel != null)
        {
            defW = Panel.sizeDelta.x;
            defH = Panel.sizeDelta.y;
        }
    }

    /// <summary>
    /// Makes the panel 40 wider and 20 taller than the given banner size and lifts it by half the
    /// new height; for example, 320 by 50 gives 360 by 70 at y 35.
    /// </summary>
    private void SetPanelSize(float w, float h)
    {
        if (Panel != null)
        {
            Panel.sizeDelta = new Vector2(w + 40, h + 20);
            Panel.anchoredPosition = new Vector2(0, h / 2 + 10);
        }
    }

    private void OnDestroy()
    {
        // A duplicate destroyed in Start never became Instance, so destroying it leaves the active
        // panel's banner shown.
        if (Instance == this)
        {
            Instance = null;

            if (AdsManager.Instance != null)
                AdsManager.Instance.HideBanner();
        }
    }

    [Subscribe]
    public void OnAdsWatcherChanged(AdsWatcher watcher)
    {
        if (AdsWatcher.IsAdsDisabled())
            Destroy(gameObject);
    }
}
