/*
 * Drives the menu through Program.Command and checks what the UI shows and what lands in
 * PlayerPrefs: a profile that survives a restart, the User's save rules and index bounds, choosers
 * holding a pending choice, actions without a User, the site dialog, ads before battle and stacked
 * dialogs. Each test starts from Play.Load, which empties the profile, while Restart reloads
 * without emptying it, so a second start reads back what the first one saved. Run fails on any
 * non-empty reply. Shows returns the text of the first Text with that object name, or null if
 * there is none.
 */
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests
{
    static void Run(string command) => Assert.Equal("", Program.Command(command));

    static string Shows(string name) =>
        Object.FindObjectsOfType<Text>().Where(t => t.name == name).Select(t => t.text).FirstOrDefault();

    static T Find<T>(string name) where T : Component =>
        Object.FindObjectsOfType<T>().First(c => c.name == name);

    static bool InBattle => Object.FindObjectOfType<Controller.Game>() != null;

    /// <summary>A second start: everything goes but the PlayerPrefs file.</summary>
    static void Restart()
    {
        // Unlike Play.Load, there is no PlayerPrefs.DeleteAll and no reseed here. The two frames
        // match Play.Load, so the menu is read at the same point as on a first start.
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Engine.Frame();
    }

    [Fact]
    public void ProfileIsSavedShownOnTheNextStartAndNamesThePlayer()
    {
        Play.Load("Menu");
        Assert.Equal("YOURNICKNAME", Shows("SavedName"));
        Assert.Equal("on", Shows("Sound"));

        Run("type NameField Stick");
        Run("click ToggleSound");
        // Cells are clicked by a 1-based number: AvatarCell 3 selects idx 2, shown as Avatar2, and
        // FlagCell 2 selects idx 1, shown as Flag1.
        Run("click AvatarCell 3");
        Run("click ApplyAvatar");
        Run("click FlagCell 2");
        Run("click ApplyFlag");
        Assert.Equal(("Stick", "off", "Avatar2", "Flag1"), (Shows("Nick"), Shows("Sound"), Shows("AvatarName"), Shows("FlagName")));

        Restart();
        Assert.Equal(("Stick", "off", "Avatar2", "Flag1"), (Shows("Nick"), Shows("Sound"), Shows("AvatarName"), Shows("FlagName")));
        Assert.Equal("Stick", Shows("SavedName"));
        // Once the choice is applied and reloaded, its cell is drawn white, which means full
        // alpha, while unchosen cells sit at 0.5.
        Assert.Equal(Color.white, Object.FindObjectsOfType<AvatarChooserCell>().Single(c => c.idx == 2).avatarView.color);
        Assert.Equal(Color.white, Object.FindObjectsOfType<FlagChooserCell>().Single(c => c.idx == 1).view.color);

        Run("click Play");
        Assert.Equal("Stick", Controller.Game.Instance.GameModel.Characters[0].name);
        Run("wait 1");
        Assert.Equal("Stick", Shows("Nick"));
    }

    [Fact]
    public void UserSavesEachChangeAndIgnoresIndicesPastTheOptions()
    {
        Play.Load("Menu");
        var user = User.Instance;
        user.AddExp(5);
        Assert.Equal("5", Shows("Exp"));
        Assert.Equal(5, PlayerPrefs.GetInt(user.ExpKey));
        user.SetSound(false);
        // The fallback of 1 makes the 0 prove that a value was written, not merely that the key is
        // missing.
        Assert.Equal(("off", 0), (Shows("Sound"), PlayerPrefs.GetInt(user.SoundKey, 1)));

        var avatars = Find<AvatarsChooser>("Avatars");
        // An idx equal to Count is one past the last option. Apply must leave both indices at 0
        // and write no key, which the -1 fallbacks reveal.
        avatars.idx = user.AvatarOptions.Count;
        avatars.Apply();
        var flags = Find<FlagChooser>("Flags");
        flags.idx = user.FlagOptions.Count;
        flags.Apply();
        Assert.Equal((0, 0), (user.AvatarIndex, user.FlagIdx));
        Assert.Equal((-1, -1), (PlayerPrefs.GetInt(user.AvatarKey, -1), PlayerPrefs.GetInt(user.FlagKey, -1)));

        // A null option is still saved as index 1, but the shown name falls back to option 0.
        user.AvatarOptions[1] = null;
        user.SetAvatarIdx(1);
        Assert.Equal(1, PlayerPrefs.GetInt(user.AvatarKey));
        Assert.Equal("Avatar0", Shows("AvatarName"));
    }

    [Fact]
    public void ChooserKeepsAPendingChoiceUntilApplyAndDropsItWhenReenabled()
    {
        Play.Load("Menu");
        Run("click AvatarCell 2");
        var avatars = Find<AvatarsChooser>("Avatars");
        Assert.Equal((1, 0), (avatars.idx, User.Instance.AvatarIndex));
        var cells = Object.FindObjectsOfType<AvatarChooserCell>().Where(c => c.gameObject.activeInHierarchy).ToList();
        Assert.Equal(4, cells.Count);
        // Only the pending cell is at full alpha, and the other three of the four active cells are
        // dimmed to 0.5.
        Assert.All(cells, c => Assert.Equal(c.idx == 1 ? 1f : 0.5f, c.avatarView.color.a));
        Assert.Equal("Avatar0", Shows("AvatarName"));

        // Disabling and re-enabling drops the unapplied idx 1 back to 0, which here is also the
        // user's applied avatar.
        avatars.gameObject.SetActive(false);
        avatars.gameObject.SetActive(true);
        Assert.Equal(0, avatars.idx);

        Run("click FlagCell 4");
        var flags = Find<FlagChooser>("Flags");
        flags.gameObject.SetActive(false);
        flags.gameObject.SetActive(true);
        Assert.Equal(0, flags.idx);
    }

    [Fact]
    public void WithoutAUserTheActionsDoNothingAndThePlayerKeepsTheDefaultName()
    {
        // Battle loaded directly has no User, so the added UserActions must neither rename the
        // player nor write the nickname key.
        Play.Load("Battle");
        var actions = new GameObject("UserActions").AddComponent<UserActions>();
        actions.SetName("Stick");
        actions.ToggleSound();
        Assert.Equal("YOURNICKNAME", Controller.Game.Instance.GameModel.Characters[0].name);
        Assert.Equal("none", PlayerPrefs.GetString("User_Nickname", "none"));
    }

    [Fact]
    public void MenuOpensThePageAndTheDialogAndPlayLoadsBattleAfterAnAd()
    {
        Play.Load("Menu");
        Assert.Equal("Beta v." + Application.version, Shows("Version"));

        Run("click SiteButton");
        Assert.Equal(new[] {"Opened https://example.com"}, Engine.Shown);
        Engine.Shown.Clear();

        Run("click OpenSite");
        Assert.Equal("Open the site?", Shows("DialogText"));
        Run("click Cancel");
        Assert.Null(Shows("DialogText"));
        Assert.Empty(Engine.Shown);
        Run("click OpenSite");
        Run("click Submit");
        Assert.Null(Shows("DialogText"));
        Assert.Equal(new[] {"Opened https://example.com"}, Engine.Shown);
        Engine.Shown.Clear();

        Run("click Play");
        Assert.True(InBattle);
        Assert.Equal("Interstitial ad shown", Engine.Shown.First());
    }

    [Fact]
    public void PlayLoadsWithoutAnAdUnlessAskedAndIgnoresThePointerWhenSet()
    {
        Play.Load("Menu");
        var play = Find<LoadScene>("Play");
        play.ignorePointer = true;
        Run("click Play");
        Assert.False(InBattle);

        play.ignorePointer = false;
        play.showAds = false;
        Run("click Play");
        Assert.True(InBattle);
        Assert.DoesNotContain("Interstitial ad shown", Engine.Shown);
    }

    [Fact]
    public void DialogsStackAndReachListenersAddedLater()
    {
        Play.Load("Menu");
        var action = Find<ActionWithDialog>("OpenSite");
        Run("click OpenSite");
        Run("click OpenSite");
        var dialogs = Object.FindObjectsOfType<Dialog>().Where(d => d.gameObject.activeInHierarchy).ToList();
        Assert.Equal(2, dialogs.Count);
        Assert.All(dialogs, d => Assert.Equal(action.Parent, d.transform.parent));

        // Submit and Cancel run their events while the dialog stands; it goes at the end of the frame.
        var order = "";
        // A destroyed Unity object tests false, so each + records that its dialog still existed
        // when the listener ran. Both listeners were added after the dialogs had opened.
        action.OnSubmit.AddListener(() => order += dialogs[0] ? "s+" : "s-");
        action.OnCancel.AddListener(() => order += dialogs[1] ? "c+" : "c-");
        dialogs[0].Submit();
        dialogs[1].Cancel();
        Assert.Equal("s+c+", order);
        Engine.Frame();
        Assert.False(dialogs[0] || dialogs[1]);
    }
}
