/*
 * Plays rounds and checks the services around them: what a round end records and opens, the pause,
 * timescale, loot and mini-map controls, achievement steps and leaderboard scores, when
 * interstitial and banner ads appear, the bought ad removal and the rate-us window. Engine.Shown
 * collects each platform call as a line of text, so tests clear it before the step they measure.
 * Steps reads an achievement's progress from PlayGamesPlatform, and Lines counts screenshot lines
 * that start with a given prefix.
 */
using System.Linq;
using ADS;
using IAP;
using MessageSystem;
using UI;
using UI.RateUs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Round end, battle controls, achievements and leaderboards, ads, rate us.</summary>
public class ServicesTests
{
    static void Do(string command) => Assert.Equal("", Program.Command(command));

    static Model.Character Player => Controller.Game.Instance.Player();

    /// <summary>
    /// The number is padded to two digits, so 9 reads the entry ending in 09. An entry that was
    /// never incremented reads 0.
    /// </summary>
    static int Steps(int n) =>
        GooglePlayGames.PlayGamesPlatform.Instance.steps.TryGetValue($"YOUR_ACHIEVEMENT_ID_{n:00}", out var s) ? s : 0;

    static int Lines(string start) => Program.Screenshot().Split('\n').Count(l => l.StartsWith(start));

    /// <summary>From the menu into a round, past the first 3 s in which nobody can be hurt.</summary>
    static void Battle()
    {
        Play.Load("Menu");
        Do("click Play");
        Engine.Run(3.2f);
        Engine.Shown.Clear();
    }

    static void Kill(Model.Character bot)
    {
        // Hits stop at 40 or as soon as the bot dies. Each hit is dealt by the player, so the kill
        // counts toward the player's achievements.
        for (var i = 0; i < 40 && bot.IsAlive(); i++) bot.ReceiveDamage(Player, Vector3.zero);
    }

    /// <summary>Which event IsAdsEnabled chooses when its object is enabled.</summary>
    static string AdsCheck()
    {
        string seen = null;
        var go = new GameObject("AdsCheck");
        // The object stays inactive until both listeners are attached, so the check made on
        // enabling is seen. If neither event fires, seen stays null.
        go.SetActive(false);
        var check = go.AddComponent<IsAdsEnabled>();
        check.IfEnabled.AddListener(() => seen = "enabled");
        check.IfDisabled.AddListener(() => seen = "disabled");
        go.SetActive(true);
        return seen;
    }

    [Fact]
    public void PlayerDeathEndsTheRoundAndTheFirstRoundAsksForARating()
    {
        Battle();
        int play = Steps(9), die = Steps(22), win = Steps(6);
        Assert.True(Player.Suffer(999));
        Assert.Equal(Model.Game.GameState.Over, Controller.Game.Instance.GameModel.State);
        Assert.Equal((play + 1, die + 1, win), (Steps(9), Steps(22), Steps(6)));
        Assert.Equal(1, Lines("Result: Round over"));
        Assert.Null(Object.FindObjectOfType<FireField>());
        // A count of 1 means this was the first round: no ad is shown, and the rating window
        // appears only after about a second.
        Assert.Equal(1, PlayerPrefs.GetInt("roundsPlayedCount"));
        Assert.Null(Object.FindObjectOfType<RateUsWindow>());
        Engine.Run(1.1f);
        Assert.NotNull(Object.FindObjectOfType<RateUsWindow>());
        Assert.Empty(Engine.Shown);
    }

    [Fact]
    public void OtherRoundsShowAnAdThatAdsWatcherCountsAndTheFifthAsksForARating()
    {
        Battle();
        // A stored count of 1 makes this round the second one, which gets an interstitial after
        // the delay instead of the rating window.
        PlayerPrefs.SetInt("roundsPlayedCount", 1);
        Player.Suffer(999);
        Engine.Run(1.1f);
        Assert.Equal(new[] {"Interstitial ad shown"}, Engine.Shown);
        Assert.Null(Object.FindObjectOfType<RateUsWindow>());
        // The count starts at 2, so the first counted ad opens the window, then every third.
        Assert.Equal(3, AdsWatcher.Instance.shownTimes);
        Do("click CloseAdsWindow");
        Assert.Null(Object.FindObjectOfType<AdsCancelWindow>());

        // Re-enabling the result screen runs its flow again, for the next round.
        var result = Object.FindObjectOfType<OnRoundEnd>().gameObject;
        // Each tuple holds the stored round count before the round, the expected
        // InterstitialShownTimes and whether the rating window opens. After 2 rounds an ad is
        // shown and the total goes to 4. After 4 rounds the window opens instead and the total
        // stays at 4.
        foreach (var (rounds, ads, window) in new[] {(2, 4, false), (4, 4, true)})
        {
            result.SetActive(false);
            PlayerPrefs.SetInt("roundsPlayedCount", rounds);
            Engine.Shown.Clear();
            result.SetActive(true);
            Engine.Run(1.1f);
            Assert.Equal(ads, PlayerPrefs.GetInt("InterstitialShownTimes"));
            Assert.Null(Object.FindObjectOfType<AdsCancelWindow>());
            Assert.Equal(window, Object.FindObjectOfType<RateUsWindow>() != null);
            Assert.Equal(window ? 0 : 1, Engine.Shown.Count);
        }
    }

    [Fact]
    public void BattleControlsPauseHideLootAndRoomObjectsAndRestart()
    {
        Play.Load("Battle");
        Do("click Pause");
        var time = Time.time;
        Engine.Run(1);
        Assert.Equal((0f, time), (Time.timeScale, Time.time));
        Assert.Equal(1, Lines("Paused: Paused"));
        Do("click Resume");
        Assert.Equal((1f, 0), (Time.timeScale, Lines("Paused")));
        var timescale = new GameObject("Timescale").AddComponent<SetTimescale>();
        timescale.Set(0.5f);
        // Toggle goes from 0.5 to 0 and then back to 1, not back to the earlier 0.5.
        timescale.Toggle();
        Assert.Equal(0, Time.timeScale);
        timescale.Toggle();
        Assert.Equal(1, Time.timeScale);

        // A loot-type world UI under the player view has its LootWindow child shown after one
        // frame. Each Hand click flips the window, and the button is white while the window is
        // hidden and at half alpha while it is shown.
        var ui = Scenes.Add<PlayerWorldUI>("LootUI", View.Location.Instance.playerView.transform);
        ui.type = PlayerWorldUI.Type.LootInterface;
        var window = Scenes.Obj("LootWindow", ui.transform);
        Engine.Frame();
        Assert.True(window.activeSelf);
        Do("click Hand");
        Assert.False(window.activeSelf);
        Assert.Equal(Color.white, Object.FindObjectOfType<UI.Battle>().HandButton.GetComponent<Image>().color);
        Do("click Hand");
        Assert.True(window.activeSelf);
        Assert.Equal(0.5f, Object.FindObjectOfType<UI.Battle>().HandButton.GetComponent<Image>().color.a);

        Player.ChangeRoom(1);
        Engine.Run(0.5f);
        Assert.Null(Object.FindObjectOfType<MiniMap>());
        Player.ChangeRoom(0);
        Engine.Run(2.5f);
        Assert.NotNull(Object.FindObjectOfType<MiniMap>());

        var game = Controller.Game.Instance;
        Assert.True(Player.Suffer(999));
        MessageManager.Dispatch(UI.Battle.Event.TogglePause);
        Do("click Restart");
        Assert.Equal(1, Time.timeScale);
        Assert.NotSame(game, Controller.Game.Instance);
        Assert.Equal(Model.Game.GameState.Play, Controller.Game.Instance.GameModel.State);
        Assert.Equal(0, Lines("Result"));
    }

    [Fact]
    public void AchievementsAndLeaderboardsCountKillsAndWinsAndShowTheListsOnceSignedIn()
    {
        Play.Load("Menu");
        Assert.True(AchievementsManager.authPassed);
        // Clearing the flag and dispatching the manager makes listeners redraw: the buttons turn
        // clear, and a click opens nothing until sign-in is restored.
        AchievementsManager.authPassed = false;
        MessageManager.Dispatch(AchievementsManager.Instance);
        Assert.Equal(Color.clear, Object.FindObjectOfType<OpenAchievements>().GetComponent<Image>().color);
        Do("click OpenAchievements");
        Assert.Empty(Engine.Shown);
        AchievementsManager.authPassed = true;
        MessageManager.Dispatch(AchievementsManager.Instance);
        Assert.Equal(Color.white, Object.FindObjectOfType<OpenLeaderboards>().GetComponent<Image>().color);
        Do("click OpenAchievements");
        Do("click OpenLeaderboards");
        Assert.Equal(new[] {"Achievements list shown", "Leaderboards shown"}, Engine.Shown);

        PlayerPrefs.SetInt(LeaderboardsManager.KeyKills, 41);
        Do("click Play");
        Engine.Run(3.2f);
        int kill = Steps(1), gun = Steps(13), win = Steps(6), play = Steps(9), die = Steps(22);
        var bots = Controller.Game.Instance.GameModel.CharactersAlive.Where(c => !c.isPlayer).ToList();
        Kill(bots[0]);
        Assert.Equal((kill + 1, gun), (Steps(1), Steps(13)));
        Player.PickupItem(new Model.InventoryItem(Model.InventoryItem.Type.Weapon, Model.Weapon.WeaponType.Pistol));
        Kill(bots[1]);
        Assert.Equal((kill + 2, gun + 1), (Steps(1), Steps(13)));
        // The 41 stored kills plus the two kills in this round give 43. The weapon achievement
        // rose only for the kill made after the pistol was picked up.
        Assert.Equal(43, Social.scores["YOUR_KILLS_LEADERBOARD_ID"]);

        // Killing every remaining bot in the player's name wins the round. Win and play steps rise
        // but die does not, and both the wins score and the stored wins become 1.
        bots.Skip(2).ToList().ForEach(b => b.Suffer(999, Player.name));
        Assert.Equal((win + 1, play + 1, die), (Steps(6), Steps(9), Steps(22)));
        Assert.Equal(1, Social.scores["YOUR_WINS_LEADERBOARD_ID"]);
        Assert.Equal(1, PlayerPrefs.GetInt(LeaderboardsManager.KeyWins));
    }

    [Fact]
    public void AdsShowAtMostEvery120SecondsOnArrivalAtANewSafePlace()
    {
        Play.Load("Menu");
        Do("click Play");
        Assert.Equal(new[] {"Interstitial ad shown", "Banner ad shown"}, Engine.Shown);
        Assert.Equal("enabled", AdsCheck());
        Engine.Run(3.2f);
        var model = Controller.Game.Instance.GameModel;
        // Bots in sectors above 11 are moved to 0, so sectors 12 to 14 are free of them. One bot
        // then goes to 12, which makes 12 the place that is not safe.
        model.Characters.Where(c => !c.isPlayer && c.sector > 11).ToList().ForEach(c => c.sector = 0);
        var bot = model.CharactersAlive.First(c => !c.isPlayer);
        bot.sector = 12;
        // New and safe but 119 s after the last ad (the check comes 1 s after arrival); new and safe
        // after 122 s; new but not safe; that place again once the bot has left: already visited.
        var counted = 2;
        foreach (var (sector, shown) in new[] {(14, 0), (13, 1), (12, 0), (12, 0)})
        {
            Engine.Shown.Clear();
            // The check comes 1 s after arrival, so 118 gives 119 s since the last ad, which is
            // under 120, and 121 gives 122, which is over it.
            AdsManager.Instance.lastTimeInterstitialShown = Time.time - (sector == 14 ? 118 : 121);
            if (sector != Player.sector) Player.ChangeSector(sector);
            else
            {
                // For the last case the player already stands in 12, so the bot leaves and
                // LocationChanged is dispatched to rerun the check without moving.
                bot.sector = 0;
                MessageManager.Dispatch(Controller.Game.Event.LocationChanged);
            }
            Engine.Run(1.5f);
            Assert.Equal(shown, Engine.Shown.Count(s => s == "Interstitial ad shown"));
            Assert.Equal(counted += shown, AdsWatcher.Instance.shownTimes);
        }
    }

    [Fact]
    public void BuyingAdsOffRemovesTheBannerAndPanelAndStopsEveryAd()
    {
        Battle();
        // After the purchase and one frame, only the banner removal is reported and the panel is
        // gone. Later round ends and Play show no ad.
        new GameObject("Shop").AddComponent<ADSWatcherActions>().OnAdsDisableBought();
        Engine.Frame();
        Assert.Equal(new[] {"Banner ad removed"}, Engine.Shown);
        Assert.Null(Object.FindObjectOfType<AdsBannerDisablePanel>());
        Engine.Shown.Clear();
        Assert.Equal("disabled", AdsCheck());
        PlayerPrefs.SetInt("roundsPlayedCount", 1);
        Player.Suffer(999);
        Engine.Run(1.1f);
        Assert.Empty(Engine.Shown);
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Do("click Play");
        Assert.Empty(Engine.Shown);

        // The next start keeps the purchase: no ad before the round, no banner in it.
        Engine.Reset();
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Engine.Frame();
        Do("click Play");
        Assert.Empty(Engine.Shown);
        Assert.Null(Object.FindObjectOfType<AdsBannerDisablePanel>());
        Assert.NotNull(Object.FindObjectOfType<Controller.Game>());
    }

    [Fact]
    public void RateUsStarsSetTheRatingAndRateThanksAndOpensTheStoreFrom4Stars()
    {
        Play.Load("Battle");
        Engine.Run(3.2f);
        Player.Suffer(999);
        Engine.Run(1.1f);
        // The prefab is taken from OnRoundEnd before Close removes the first window, so each pass
        // of the loop can open a fresh one.
        var prefab = Object.FindObjectOfType<OnRoundEnd>().RateUsWindow;
        Do("click Close");
        Assert.Null(Object.FindObjectOfType<RateUsWindow>());

        // Rating with 3 stars does not open the store and rating with 4 does. In both cases the
        // stars clear, the thanks line shows, and the window closes between 2.8 and 3.1 s later.
        foreach (var (star, store) in new[] {(3, 0), (4, 1)})
        {
            Object.Instantiate(prefab);
            Do("click Star" + star);
            Assert.Equal(star, Lines("StarOn"));
            Do("click Rate");
            Assert.Equal(store, Engine.Shown.Count(s => s == "Opened market://details?id=com.example.stickman"));
            Assert.Equal((1, 0), (Lines("Thanks: Thank you!"), Lines("StarOn")));
            Engine.Run(2.8f);
            Assert.NotNull(Object.FindObjectOfType<RateUsWindow>());
            Engine.Run(0.3f);
            Assert.Null(Object.FindObjectOfType<RateUsWindow>());
        }
    }
}
