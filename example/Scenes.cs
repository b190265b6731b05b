// The scenes the game loads by name, built in code from the game's own components with the fields a
// scene would set (shared/start.md). Art is missing: sprites are blank. UI objects stand at screen pixels.
using System;
using System.Linq;
using Controller;
using Model;
using UI;
using UI.RateUs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View.Avatar;
using Object = UnityEngine.Object;

/// <summary>
/// Each static method below builds one scene's objects from scratch, with no scene file behind it.
/// Register has to run before any scene is loaded by name, which is why Program.Main calls it
/// before loading Menu.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Maps 19 names to builders: Menu, Battle, Location_0 through Location_15, and Room.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Battle", Battle);
        for (var i = 0; i < 16; i++)
        {
            // The copy is needed because a C# for loop shares one variable across all its
            // iterations. If the lambdas captured i directly, every location builder would run
            // with 16 once the loop had finished.
            var sector = i;
            // The number in the name is the sector index that Location later splits into a 4 by 4
            // grid.
            Engine.RegisterScene("Location_" + i, () => Location(sector));
        }
        Engine.RegisterScene("Room", Room);
    }

    /// <summary>
    /// Passing false to SetParent keeps the local transform instead of the world one, so x and y
    /// are offsets from the parent. With no parent they are world coordinates, and z is always 0.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// Returns the component rather than the object, so callers can set its fields at once and
    /// still reach the object through gameObject.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component =>
        Obj(name, parent, x, y).AddComponent<T>();

    /// <summary>
    /// The sprite carries only a name, and that name is the one thing the console can show, through
    /// the AvatarName and FlagName labels.
    /// </summary>
    static Sprite Blank(string name) => new Sprite {name = name};

    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The listener is added in code, so it runs whenever onClick is invoked, including when
    /// Program's click command calls Invoke directly.
    /// </summary>
    static Button Button(string name, Transform parent, UnityAction onClick)
    {
        var button = Add<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>Built inactive, then kept out of the scene as an asset for Instantiate.</summary>
    static T Prefab<T>(string name, Action<T> build) where T : Component
    {
        // Deactivating the object before adding the component makes Unity hold back the
        // component's Awake and OnEnable. They then do not run while build is still filling in the
        // fields.
        var go = Obj(name);
        go.SetActive(false);
        var component = go.AddComponent<T>();
        // Returning the component lets callers assign it straight into a typed prefab field, or
        // take gameObject from it where a GameObject is expected.
        build(component);
        Engine.Prefab(go);
        return component;
    }

    static void Menu()
    {
        // The menu user holds four avatar options named Avatar0 to Avatar3 and four flags named
        // Flag0 to Flag3.
        var user = Add<User>("User");
        user.NicknameKey = "User_Nickname";
        user.AvatarOptions = Enumerable.Range(0, 4).Select(i => Blank("Avatar" + i)).ToList();
        user.FlagOptions = Enumerable.Range(0, 4).Select(i => Blank("Flag" + i)).ToList();
        Add<AchievementsManager>("AchievementsManager");
        Add<LeaderboardsManager>("LeaderboardsManager");
        // The ads window template carries its text and a close button, and CloseAdsWindow calls
        // the window's own Close.
        Add<IAP.AdsWatcher>("AdsWatcher").window = Prefab<AdsCancelWindow>("AdsWindow", w =>
        {
            w.enWindow = Label("AdsWindowText", w.transform, "Tired of ads? Remove them in the shop.").gameObject;
            Button("CloseAdsWindow", w.transform, w.Close);
        }).gameObject;
        // After AdsWatcher, whose Start must have run when AdsManager asks whether ads are disabled.
        Add<ADS.AdsManager>("AdsManager");

        var canvas = Obj("Menu").transform;
        // Every value below is shown through a Text label, because Screenshot prints only Text
        // objects. Each watcher's OnChange writes into its label.
        var nick = Label("Nick", canvas);
        Add<UserNick>("UserNick", canvas).OnChange.AddListener(s => nick.text = s);
        var exp = Label("Exp", canvas);
        Add<UserExp>("UserExp", canvas).OnChange.AddListener(s => exp.text = s);
        var sound = Label("Sound", canvas);
        Add<UserSound>("UserSound", canvas).OnChange.AddListener(on => sound.text = on ? "on" : "off");
        var avatar = Add<Image>("Avatar", canvas);
        Add<UserAvatar>("UserAvatar", canvas).OnChange.AddListener(s => avatar.sprite = s);
        var flag = Add<Image>("Flag", canvas);
        Add<UserFlag>("UserFlag", canvas).OnChange.AddListener(s => flag.sprite = s);
        // A second avatar watcher and a second flag watcher show the sprite's name as text, since
        // the Image above cannot be read in the console.
        var avatarName = Label("AvatarName", canvas);
        Add<UserAvatar>("UserAvatarName", canvas).OnChange.AddListener(s => avatarName.text = s.name);
        var flagName = Label("FlagName", canvas);
        Add<UserFlag>("UserFlagName", canvas).OnChange.AddListener(s => flagName.text = s.name);

        var actions = Add<UserActions>("UserActions", canvas);
        Button("ToggleSound", canvas, actions.ToggleSound);
        // Program's command "type NameField TEXT" sets the field's text and then invokes
        // onEndEdit, and that call reaches SetName.
        var nameField = Add<InputField>("NameField", canvas);
        nameField.onEndEdit.AddListener(actions.SetName);
        var saved = Label("SavedName", canvas);
        // This value reads the same key the user saves the nickname under, so SavedName shows the
        // stored name, or YOURNICKNAME while the key is still unset.
        var prefsValue = Add<PlayerPrefsValue>("SavedNameValue", canvas);
        prefsValue.Key = user.NicknameKey;
        prefsValue.Default = "YOURNICKNAME";
        prefsValue.OnLoad.AddListener(s => saved.text = s);

        // Each chooser makes its cells from a template that has an Image, and the Apply button
        // next to it commits the choice.
        var avatars = Add<AvatarsChooser>("Avatars", canvas);
        avatars.cellPrefab = Prefab<AvatarChooserCell>("AvatarCell", c => c.avatarView = c.gameObject.AddComponent<Image>());
        Button("ApplyAvatar", canvas, avatars.Apply);
        var flags = Add<FlagChooser>("Flags", canvas);
        flags.cellPrefab = Prefab<FlagChooserCell>("FlagCell", c => c.view = c.gameObject.AddComponent<Image>());
        Button("ApplyFlag", canvas, flags.Apply);

        Add<Version>("Version", canvas).gameObject.AddComponent<Text>();
        var openUrl = Add<OpenUrl>("Site", canvas);
        openUrl.URL = "https://example.com";
        Button("SiteButton", canvas, openUrl.Open);
        var withDialog = Add<ActionWithDialog>("OpenSite", canvas);
        withDialog.Text = "Open the site?";
        withDialog.Parent = canvas as RectTransform;
        withDialog.OnSubmit.AddListener(openUrl.Open);
        // The dialog template has a Submit and a Cancel button that call its own methods. Submit
        // leads on to OnSubmit, and from there to the site.
        withDialog.Dialog = Prefab<Dialog>("Dialog", d =>
        {
            d.Text = Label("DialogText", d.transform);
            Button("Submit", d.transform, d.Submit);
            Button("Cancel", d.transform, d.Cancel);
        });
        Add<OpenAchievements>("OpenAchievements", canvas).gameObject.AddComponent<Image>();
        Add<OpenLeaderboards>("OpenLeaderboards", canvas).gameObject.AddComponent<Image>();
        // The name must match a name given in Register, here "Battle".
        var play = Add<LoadScene>("Play", canvas);
        play.Name = "Battle";
        play.showAds = true;
    }

    /// <summary>
    /// Every weapon gets the same 1.5 crit multiplier. hasAmmo follows from the loaded count, so a
    /// weapon with 0 loaded rounds, as the fist has, uses no ammo. Icons are named after the type,
    /// for example PistolIcon and PistolAmmo.
    /// </summary>
    static Controller.Game.WeaponConfig Weapon(Model.Weapon.WeaponType type, float distance, int minDamage, int maxDamage,
        float shootDelay, float reloadDelay, float speed, int loaded, int stored) =>
        new Controller.Game.WeaponConfig
        {
            Type = type, Distance = distance, minDamage = minDamage, maxDamage = maxDamage, shootDelay = shootDelay,
            reloadDelay = reloadDelay, critMultiplier = 1.5f, characterSpeedMultiplier = speed, hasAmmo = loaded > 0,
            loadedAmmoLimit = loaded, storedAmmoLimit = stored, icon = Blank(type + "Icon"), ammoIcon = Blank(type + "Ammo"),
        };

    static void Battle()
    {
        var cameraObject = Obj("Main Camera", null, 320, 24);
        // The tag is what Camera.main looks up, and Program's Command and Screenshot both need it
        // to place pointers and test what is in view.
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<View.MainCamera>();
        var scale = cameraObject.AddComponent<ScaleWidthCamera>();
        scale.pixelsToUnits = 1;
        Add<Camera>("UI Camera").gameObject.AddComponent<PixelDensityCamera>().pixelsToUnits = 1;

        var game = Add<Controller.Game>("Game");
        game.gameObject.AddComponent<View.Location>();
        game.baseCharacterSpeed = 0.03f;
        // Seven waves that close 3, 3, 3, 2, 2, 1 and 1 sectors, 15 in all, one fewer than the 16
        // locations that Register creates.
        game.sectorsToCloseByWave = new[] {3, 3, 3, 2, 2, 1, 1};
        game.MedKitIcon = Blank("MedkitIcon");
        // The arguments are, in order: type, distance, min and max damage, shoot delay, reload
        // delay, speed multiplier, loaded rounds and stored rounds. For example, the pistol
        // reaches 200, hits for 10 to 20, and carries 12 rounds plus 60 in reserve.
        game.WeaponConfigs = new[]
        {
            Weapon(Model.Weapon.WeaponType.Fist, 12, 5, 10, 0.5f, 0.5f, 1.2f, 0, 0),
            Weapon(Model.Weapon.WeaponType.Pistol, 200, 10, 20, 0.4f, 1f, 1f, 12, 60),
            Weapon(Model.Weapon.WeaponType.Ak, 300, 15, 25, 0.15f, 2f, 0.9f, 30, 90),
            Weapon(Model.Weapon.WeaponType.Shotgun, 120, 30, 50, 1f, 2.5f, 0.9f, 6, 30),
            Weapon(Model.Weapon.WeaponType.Sniper, 640, 50, 80, 1.5f, 3f, 0.8f, 5, 20),
        };
        game.InventoryLimits = new[]
        {
            new Controller.Game.InventoryLimit {type = Model.InventoryItem.Type.Weapon, limit = 30},
            new Controller.Game.InventoryLimit {type = Model.InventoryItem.Type.Ammo, limit = 90},
            new Controller.Game.InventoryLimit {type = Model.InventoryItem.Type.Medkit, limit = 3},
        };
        // Loot and chests share one builder and differ only in their object names. The blood
        // template has a 0.5 second delay set.
        game.characterPrefab = Prefab<View.Character>("Character", CharacterPrefab);
        game.lootPrefab = Prefab<View.Lootbox>("Loot", LootPrefab);
        game.chestPrefab = Prefab<View.Lootbox>("Chest", LootPrefab);
        game.blood = Prefab<DestroyAfterDelay>("Blood", b => b.Delay = 0.5f).gameObject;

        var hud = Add<Canvas>("HUD").transform;
        hud.gameObject.AddComponent<SetEventCamera>();
        var controls = Obj("Controls", hud).transform;
        // The buttons are named after their action, so commands can find them, as in "hold Right
        // 2". Only Left and Right are marked continuous, the others act as single presses.
        foreach (var type in new[] {Player.ActionType.Left, Player.ActionType.Right, Player.ActionType.Jump,
                     Player.ActionType.ChangeWeapon, Player.ActionType.Reload, Player.ActionType.PickupLoot})
        {
            var button = Add<CharacterActionButton>(type.ToString(), controls);
            button.type = type;
            button.isContinious = type == Player.ActionType.Left || type == Player.ActionType.Right;
        }
        // 640 by 360 is the centre of the 1280 by 720 screen set in Main. "hold Fire S" presses at
        // that point, and the optional X Y arguments move the press elsewhere.
        Add<FireField>("Fire", controls, 640, 360);

        var health = Add<Health>("Health", hud);
        health.Bar = Add<Image>("HealthBar", health.transform);
        health.HP = Label("HP", health.transform);
        health.MedkitCount = Label("Medkits", health.transform);
        // The Heal button's image drops to half alpha while the player is healing and goes back to
        // opaque otherwise.
        var heal = Button("Heal", controls, health.Heal);
        var healImage = heal.gameObject.AddComponent<Image>();
        var healing = heal.gameObject.AddComponent<IsPlayerHealing>();
        healing.IfNotHealing.AddListener(() => healImage.color = Color.white);
        healing.IfHealing.AddListener(() => healImage.color = new Color(1, 1, 1, 0.5f));
        var hpText = Label("PlayerHP", hud);
        var hp = hpText.gameObject.AddComponent<PlayerHP>();
        // The template fills in the hit points, so 75 would read "75 hp".
        hp.template = "{0} hp";
        hp.OnChange.AddListener(s => hpText.text = s);
        // Two slots, with indices 0 and 1, appear as Slot1 and Slot2 with their Ammo and SlotName
        // labels. The active slot's image is opaque and the inactive one is at half alpha.
        for (var i = 0; i < 2; i++)
        {
            var slot = Add<PlayerWeapon>("Slot" + (i + 1), controls);
            slot.idx = i;
            slot.sprite = slot.gameObject.AddComponent<Image>();
            slot.text = Label("Ammo" + (i + 1), slot.transform);
            slot.slotName = Label("SlotName" + (i + 1), slot.transform);
            var image = slot.sprite;
            slot.OnSlotActive.AddListener(() => image.color = Color.white);
            slot.OnSlotDisable.AddListener(() => image.color = new Color(1, 1, 1, 0.5f));
        }
        var medkitText = Label("MedkitAmount", hud);
        var medkits = medkitText.gameObject.AddComponent<PlayerInventoryAmount>();
        medkits.Type = Model.InventoryItem.Type.Medkit;
        medkits.OnChange.AddListener(s => medkitText.text = s);
        var alive = Label("Alive", hud);
        alive.gameObject.AddComponent<AliveCharactersCount>().Text = alive;
        var kills = Label("Kills", hud);
        kills.gameObject.AddComponent<KilledCharactersCount>().Text = kills;
        Add<Log>("KillLog", hud).elementPrefab = Prefab<LogElement>("LogEntry", e =>
        {
            e.killer = Label("Killer", e.transform);
            e.victim = Label("Victim", e.transform);
        });
        // The Text comes from the same object, which Label created with the WaveTimer on it.
        var waveTimer = Label("WaveTimer", hud).gameObject.AddComponent<WaveTimer>();
        waveTimer.Text = waveTimer.GetComponent<Text>();
        waveTimer.BG = Add<Image>("WaveTimerBG", hud);
        var zoneWarning = Label("ZoneWarning", hud, "Leave the zone!");
        zoneWarning.gameObject.AddComponent<ZoneWarning>().Text = zoneWarning;
        var startTimeout = Label("StartTimeout", hud);
        startTimeout.gameObject.AddComponent<StartTimeout>().Text = startTimeout;
        var compas = Add<Compas>("Compas", hud);
        compas.Texts = new[] {Label("CompasLeft", compas.transform), Label("CompasMiddle", compas.transform), Label("CompasRight", compas.transform)};
        compas.Arrow = Add<Image>("CompasArrow", compas.transform);
        // i * 60 - 60 places the three compass texts at x = -60, 0 and 60.
        for (var i = 0; i < 3; i++) compas.Texts[i].rectTransform.anchoredPosition = new Vector2(i * 60 - 60, 0);
        foreach (var side in new[] {LocationBorder.Type.Left, LocationBorder.Type.Right})
        {
            var worldSide = Add<WorldSide>("Side" + side, hud);
            worldSide.Type = side;
            worldSide.Text = worldSide.gameObject.AddComponent<Text>();
        }
        // The Travel button sits with the other controls, so it is hidden along with them on game
        // over, and clicking it calls Activate.
        var travel = Add<LocationChangeButton>("TravelWatcher", hud);
        travel.Distance = 40;
        travel.Button = Button("Travel", controls, travel.Activate).gameObject;
        var lootWatcher = Add<LootUIWatcher>("LootWatcher", hud);
        lootWatcher.Distance = 20;
        var lootPrompt = Label("LootPrompt", hud, "Loot left here");
        // The prompt appears when the loot watcher reports loot within 20 and is hidden again when
        // it reports it out of range.
        lootWatcher.OnLootEnter.AddListener(() => lootPrompt.gameObject.SetActive(true));
        lootWatcher.OnLootOut.AddListener(() => lootPrompt.gameObject.SetActive(false));
        var flash = Add<Image>("DamageFlash", hud);
        // The flash starts transparent, so only the animation makes it visible.
        flash.color = Color.clear;
        var flashAnimation = flash.gameObject.AddComponent<ScriptedAnimations.ScriptedAnimation>();
        // Alpha rises to 0.5 over 0.1 s, easing out, then falls from 0.5 over 0.3 s, easing in,
        // for 0.4 s in all. Each value sets the red overlay's alpha.
        flashAnimation.Steps = new[]
        {
            new ScriptedAnimations.ScriptedAnimation.Step {Easing = EasingFunctions.Ease.EaseOutQuad, Duration = 0.1f, End = 0.5f},
            new ScriptedAnimations.ScriptedAnimation.Step {Easing = EasingFunctions.Ease.EaseInQuad, Duration = 0.3f, Start = 0.5f},
        };
        flashAnimation.OnValueChange.AddListener(a => flash.color = new Color(1, 0, 0, a));
        Add<PlayerEventWatcher>("ZoneDamageWatcher", hud).OnEvent.AddListener(flashAnimation.Run);
        Add<ShowInterstitialOnLocationChange>("InterstitialOnTravel", hud);
        var banner = Add<AdsBannerDisablePanel>("BannerPanel", hud);
        banner.Panel = banner.transform as RectTransform;

        var screen = Add<UI.Battle>("Screen", hud);
        // The Hand button toggles the loot interface and starts at half alpha.
        screen.HandButton = Add<BattleUIAction>("Hand", controls).gameObject;
        screen.HandButton.AddComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        screen.HandButton.GetComponent<BattleUIAction>().type = UI.Battle.Event.ToggleLootInterface;
        Add<BattleUIAction>("ToggleMap", controls).type = UI.Battle.Event.ToggleMap;
        Add<BattleUIAction>("Pause", controls).type = UI.Battle.Event.TogglePause;
        // On game over the whole Controls group is hidden, including the Travel and Heal buttons
        // placed there.
        screen.HideOnGameOver = new[] {controls.gameObject};
        // The full map starts hidden and is shown through the ToggleMap action.
        screen.Map = MapPanel("FullMap", "Sector", hud, false);
        screen.Map.SetActive(false);
        var miniMap = Add<MiniMap>("MiniMap", hud);
        miniMap.Content = MapPanel("MiniMapContent", "MiniSector", miniMap.transform, true).transform as RectTransform;
        // Battle shows the minimap once the location is loaded, when its map can be read.
        miniMap.gameObject.SetActive(false);
        // The compass stays: hidden, it would miss the LocationChanged that brings it back.
        screen.notForRooms = new[] {miniMap.gameObject};
        // The pause screen starts hidden, and its Resume sends the same TogglePause event as the
        // Pause button.
        screen.PauseScreen = Obj("PauseScreen", hud);
        Label("Paused", screen.PauseScreen.transform, "Paused");
        Add<BattleUIAction>("Resume", screen.PauseScreen.transform).type = UI.Battle.Event.TogglePause;
        screen.PauseScreen.SetActive(false);
        // The result screen starts hidden. Restart and the rating window on OnRoundEnd hang off
        // it.
        screen.ResultScreen = Obj("ResultScreen", hud);
        Label("Result", screen.ResultScreen.transform, "Round over");
        Add<BattleUIAction>("Restart", screen.ResultScreen.transform).type = UI.Battle.Event.Restart;
        screen.ResultScreen.AddComponent<OnRoundEnd>().RateUsWindow = Prefab<RateUsWindow>("RateUs", RateUsPrefab).gameObject;
        screen.ResultScreen.SetActive(false);
    }

    /// <summary>
    /// Builds both the full map and the minimap. They differ only in the cell object's name and the
    /// isMiniMap flag. Each cell has four waypoints set 10 units off its centre, one in each
    /// direction.
    /// </summary>
    static GameObject MapPanel(string name, string cellName, Transform parent, bool isMiniMap)
    {
        var map = Add<Map>(name, parent);
        map.isMiniMap = isMiniMap;
        map.Panel = map.transform as RectTransform;
        map.CellPrefab = Prefab<MapCell>(cellName, cell =>
        {
            cell.gameObject.AddComponent<LayoutElement>();
            cell.bg = cell.gameObject.AddComponent<Image>();
            cell.warningBG = Blank("Warning");
            cell.closedBG = Blank("Closed");
            cell.current = Add<Image>("Current", cell.transform);
            cell.Pointer = Obj("Pointer", cell.transform).transform as RectTransform;
            cell.wayPointLeft = Obj("WayPointLeft", cell.transform, -10).transform as RectTransform;
            cell.wayPointRight = Obj("WayPointRight", cell.transform, 10).transform as RectTransform;
            cell.wayPointTop = Obj("WayPointTop", cell.transform, 0, 10).transform as RectTransform;
            cell.wayPointDown = Obj("WayPointDown", cell.transform, 0, -10).transform as RectTransform;
            foreach (var p in new[] {cell.wayPointLeft, cell.wayPointRight, cell.wayPointTop, cell.wayPointDown})
                p.anchoredPosition = p.localPosition;
        });
        return map.gameObject;
    }

    static void RateUsPrefab(RateUsWindow window)
    {
        window.RatePanel = Obj("RatePanel", window.transform);
        // Five stars rate from 1 to 5, and each holds a "*" label as its lit mark.
        window.Stars = new GameObject[5];
        for (var i = 0; i < 5; i++)
        {
            var star = Add<RateUsAction>("Star" + (i + 1), window.RatePanel.transform);
            star.value = i + 1;
            window.Stars[i] = Label("StarOn", star.transform, "*").gameObject;
        }
        foreach (var type in new[] {RateUsAction.Type.Rate, RateUsAction.Type.Close})
        {
            // Buttons, not stars: a press must not act before the click does it again.
            var button = Add<RateUsAction>(type.ToString(), window.RatePanel.transform);
            button.type = type;
            button.ClickOnly = true;
        }
        // The thank-you panel starts hidden, beside the rating panel.
        window.ThankYouPanel = Label("Thanks", window.transform, "Thank you!").gameObject;
        window.ThankYouPanel.SetActive(false);
    }

    static void CharacterPrefab(View.Character view)
    {
        var root = view.transform;
        view.Animator = view.gameObject.AddComponent<Animator>();
        // Every character made from this template carries a Bot. WeaponStages lists five stages,
        // with Ak used twice.
        var bot = view.gameObject.AddComponent<Bot>();
        bot.ShootRange = 100;
        bot.MissRadius = 80;
        bot.WeaponStages = new[] {Model.Weapon.WeaponType.Pistol, Model.Weapon.WeaponType.Shotgun, Model.Weapon.WeaponType.Ak,
            Model.Weapon.WeaponType.Sniper, Model.Weapon.WeaponType.Ak};
        // The anchor points stack up the body: weapon origin at 24, head start at 32, top at 40.
        view.top = Obj("Top", root, 0, 40).transform;
        view.headStart = Obj("HeadStart", root, 0, 32).transform;
        view.weaponOrigin = Obj("WeaponOrigin", root, 0, 24).transform;
        view.HurtColor = Color.red;
        view.InvulnerableColor = Color.white;
        // Three zero angle shifts.
        view.animationAngleShiftByGunType = new float[3];
        view.Stickman = Add<Stickman>("Stickman", root).transform;
        view.spritesToColorize = new[] {Add<SpriteRenderer>("Body", view.Stickman)};
        var rig = Add<RigMap>("Rig", view.Stickman);
        rig.TargetSolverHead = Add<SimpleCCD>("Head", rig.transform);
        rig.TargetSolverHandLeft = Add<SimpleCCD>("HandLeft", rig.transform);
        rig.TargetSolverHandRight = Add<SimpleCCD>("HandRight", rig.transform);
        var weapons = Obj("Weapons", view.Stickman, 0, 24).transform;
        view.Stickman.GetComponent<Stickman>().WeaponsOrigin = weapons;
        // One mapper is made for each weapon type, and only the Fist one starts active. Every type
        // except Fist is marked as rotating.
        foreach (Model.Weapon.WeaponType type in Enum.GetValues(typeof(Model.Weapon.WeaponType)))
        {
            var mapper = Add<WeaponMapper>(type.ToString(), weapons);
            mapper.type = type;
            mapper.HeadTarget = Obj("HeadTarget", mapper.transform, 2, 10).transform;
            mapper.LeftHandTarget = Obj("LeftHandTarget", mapper.transform, 6).transform;
            mapper.RightHandTarget = Obj("RightHandTarget", mapper.transform, 10).transform;
            var weapon = mapper.gameObject.AddComponent<View.Avatar.Weapon>();
            weapon.Rotating = type != Model.Weapon.WeaponType.Fist;
            weapon.Animator = mapper.gameObject.AddComponent<Animator>();
            mapper.gameObject.SetActive(type == Model.Weapon.WeaponType.Fist);
        }
        Add<Cross>("Cross", view.Stickman, 0, 24);
        foreach (var head in new[] {false, true})
        {
            var zone = Add<View.HitZone>(head ? "HeadZone" : "BodyZone", root);
            zone.isHead = head;
            var box = zone.gameObject.AddComponent<BoxCollider2D>();
            // The body box is 10 by 32 with its centre at 16, so it covers y from 0 to 32. The 8
            // by 8 head box is centred at 36 and covers 32 to 40, ending at Top.
            box.size = head ? new Vector2(8, 8) : new Vector2(10, 32);
            box.offset = new Vector2(0, head ? 36 : 16);
        }
        view.Nick = Label("Nick", root);
        view.healEffect = Obj("HealEffect", root);
        view.reloadEffect = Obj("ReloadEffect", root);
        // The marker sits at 48, above Top, and is listed among the objects meant only for the
        // player.
        view.OnlyPlayerObjects.Add(Obj("PlayerMarker", root, 0, 48));
    }

    static void LootPrefab(View.Lootbox lootbox)
    {
        // The loot window and its TakeAll button sit under a world UI with a show distance of 30,
        // and items are made from the Item template.
        lootbox.MainImage = lootbox.gameObject.AddComponent<SpriteRenderer>();
        var ui = Add<PlayerWorldUI>("LootUI", lootbox.transform);
        ui.type = PlayerWorldUI.Type.LootInterface;
        ui.showDistance = 30;
        lootbox.Window = Obj("LootWindow", ui.transform);
        lootbox.itemsPanel = Obj("Items", lootbox.Window.transform).transform as RectTransform;
        Button("TakeAll", lootbox.Window.transform, lootbox.TakeAll);
        lootbox.itemPrefab = Prefab<UI.InventoryItem>("Item", item =>
        {
            item.icon = item.gameObject.AddComponent<Image>();
            item.text = Label("ItemText", item.transform);
        });
    }

    /// <summary>Two borders as far apart as the place is wide, and its exits.</summary>
    static void Place(float width, Action<Transform> exits)
    {
        // Every border and exit hangs under one root named Location. The left border at x = 0
        // leads West and the right border at x = width leads East.
        var root = Obj("Location").transform;
        foreach (var side in new[] {LocationBorder.Type.Left, LocationBorder.Type.Right})
        {
            var border = Add<LocationBorder>("Border" + side, root, side == LocationBorder.Type.Left ? 0 : width);
            border.type = side;
            border.direction = side == LocationBorder.Type.Left ? LocationChange.Direction.West : LocationChange.Direction.East;
        }
        exits(root);
    }

    /// <summary>
    /// Every exit has its position set to 0.5. Only exits given a link type also get a sign that
    /// shows within 30 and a Go button that calls go.Go.
    /// </summary>
    static void Exit(Transform root, string name, float x, LocationChange.Type type, LocationChange.Direction direction,
        int room = 0, View.LocationLink.Type? link = null)
    {
        var marker = Add<LocationChange>(name, root, x);
        marker.type = type;
        marker.direction = direction;
        marker.roomNumber = room;
        marker.position = 0.5f;
        if (link == null) return;
        var sign = Add<PlayerWorldUI>("Sign" + name, root, x);
        sign.type = PlayerWorldUI.Type.LocationLink;
        sign.showDistance = 30;
        var go = Add<View.LocationLink>("Go" + name, sign.transform);
        go.type = link.Value;
        go.gameObject.AddComponent<Button>().onClick.AddListener(go.Go);
    }

    static void Location(int sector)
    {
        // A sector index becomes a grid cell: sector 6 gives x = 2 and y = 1. Side exits stand 2
        // units inside the borders: West when x > 0 and East when x < 3.
        var width = Controller.Game.LocationWidth(sector, 0);
        int x = sector % 4, y = sector / 4;
        Place(width, root =>
        {
            if (x > 0) Exit(root, "West", 2, LocationChange.Type.Location, LocationChange.Direction.West, 0, View.LocationLink.Type.Left);
            // Rows 0 and 2 get a South exit and rows 1 and 3 a North exit, so each row has exactly
            // one exit at its middle, width / 2.
            if (y % 2 == 0 ? y < 3 : y > 0)
                Exit(root, y % 2 == 0 ? "South" : "North", width / 2, LocationChange.Type.Location,
                    y % 2 == 0 ? LocationChange.Direction.South : LocationChange.Direction.North, 0, View.LocationLink.Type.Center);
            if (x < 3) Exit(root, "East", width - 2, LocationChange.Type.Location, LocationChange.Direction.East, 0, View.LocationLink.Type.Right);
            // Every location has a door to room 1 at a quarter of its width, with no sign.
            Exit(root, "Door", width / 4, LocationChange.Type.Room, LocationChange.Direction.Nowhere, 1);
        });
    }

    static void Room()
    {
        // The room's only exit sits at x = 30 and keeps the default room number 0, which the
        // LocationChange description calls the way back out. It has no link, so no sign.
        Place(Controller.Game.LocationWidth(0, 1), root => Exit(root, "WayOut", 30, LocationChange.Type.Room, LocationChange.Direction.Nowhere));
    }
}
