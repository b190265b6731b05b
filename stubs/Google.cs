// Stand-in for Google's Mobile Ads and Play Games plug-ins: no network and no store. An ad is loaded as
// soon as it is requested; showing one notes it in Engine.Shown and closes it at once, as if the player
// dismissed it. An interstitial object shows once and loads no more after that. Play Games keeps the
// achievement steps per id and always answers true.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class BannerView
    {
        bool shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            shown = true;
            Engine.Shown.Add("Banner ad shown");
        }

        public void Destroy()
        {
            if (shown) Engine.Shown.Add("Banner ad removed");
            shown = false;
        }
    }

    public class InterstitialAd
    {
        bool loaded, used;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request) => loaded = !used;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            used = true;
            Engine.Shown.Add("Interstitial ad shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => loaded = false;
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }

        public readonly Dictionary<string, int> steps = new Dictionary<string, int>();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = Instance ?? new PlayGamesPlatform();
        }

        public static void Activate()
        {
            InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
        }

        public void IncrementAchievement(string id, int steps, Action<bool> callback)
        {
            this.steps.TryGetValue(id, out var total);
            this.steps[id] = total + steps;
            callback(true);
        }
    }
}
