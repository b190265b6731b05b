/*
 * Checks the view layer and small standalone behaviours: the player's character view and weapon
 * aim, animator and effect flags driven by the model, blood and the damage flash, a scene of
 * assorted behaviours, Stickman Strike spawning over position sets, and virtual joysticks feeding
 * the player controller. Load registers a scene built by a callback and then starts it with
 * Play.Load, so objects made in the callback are captured into the test's locals. On places a
 * component on a new object through Scenes.Add.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using View.Avatar;
using Xunit;
using Item = Model.InventoryItem;
using Object = UnityEngine.Object;
using SA = ScriptedAnimations.ScriptedAnimation;
using Set = StickmanStrike.Map.PositionSet;
using Team = StickmanStrike.Player.Team;
using SUser = Assets.Scripts.StickmanStrike.Player.User;
using WT = Model.Weapon.WeaponType;

public class ViewTests
{
    // Bots stand still, so no fight changes the player's view.
    static View.Character Calm(float seconds)
    {
        // Bots get 0.2 s to come up before their controllers are found and switched off, and the
        // rest of the time runs with them still.
        Engine.Run(0.2f);
        foreach (var bot in Object.FindObjectsOfType<Controller.Bot>()) bot.enabled = false;
        Engine.Run(seconds - 0.2f);
        return View.Location.Instance.playerView;
    }

    static Item Gun(WT type) => new Item(Item.Type.Weapon, type, 12);

    /// <summary>
    /// Twice the acos of |w| is the rotation angle in radians, and 114.59 is twice 180/π. For 45°,
    /// w is cos 22.5° ≈ 0.924, its acos is 0.393, and 0.393 × 114.59 gives 45. Min keeps any
    /// rounding above 1 out of Acos.
    /// </summary>
    static float Angle(Quaternion q) => (float) System.Math.Acos(System.Math.Min(1, System.Math.Abs(q.w))) * 114.59f;

    static T On<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component => Scenes.Add<T>(name, parent, x, y);

    static void Load(string scene, System.Action build)
    {
        // The build callback runs when Play.Load loads the scene and fills the test's locals with
        // the objects it makes.
        Engine.RegisterScene(scene, build);
        Play.Load(scene);
    }

    [Fact]
    public void CharacterViewShowsThePlayerAndTheWeapon()
    {
        Play.Load("Menu");
        Program.Command("click Play");
        var pv = Calm(5.5f);
        var views = Object.FindObjectsOfType<View.Character>();
        Assert.Equal(Color.black, pv.color);
        Assert.Equal("YOURNICKNAME", pv.Nick.text);
        Assert.Single(views, v => v.Nick.gameObject.activeSelf);
        // The player is drawn black and is the only one showing a nick. Every other character
        // keeps each colour channel at 0.3 or more.
        Assert.All(views.Where(v => v != pv), v => Assert.True(new[] {v.color.r, v.color.g, v.color.b}.Min() >= 0.3f));
        var cross = pv.GetComponentInChildren<Cross>(true).gameObject;
        Assert.False(cross.activeSelf);

        Program.Command("hold Left 0.5");
        // Moving left mirrors the body with a scale of −1 and flips every IK solver and weapon
        // along with it.
        Assert.Equal(-1, pv.Stickman.localScale.x);
        Assert.All(pv.GetComponentsInChildren<SimpleCCD>(), s => Assert.True(s.isFlipped));
        Assert.All(pv.GetComponentsInChildren<Weapon>(true), w => Assert.True(w.IsFlipped));

        pv.character.PickupItem(Gun(WT.Pistol));
        var mapper = pv.GetComponentsInChildren<WeaponMapper>().Single();
        Assert.Equal(WT.Pistol, mapper.type);
        // The picked-up pistol gets one WeaponMapper whose head target is the one the rig's head
        // solver follows, and the cross-hair appears.
        Assert.Same(mapper.HeadTarget, pv.GetComponentInChildren<RigMap>().TargetSolverHead.target);
        Assert.True(cross.activeSelf);

        // A shot up and right turns the body back, the weapon and cross-hair to 45 deg.
        var aim = Camera.main.WorldToScreenPoint(pv.weaponOrigin.position + new Vector3(40, 40));
        Program.Command($"hold Fire 0.05 {aim.x} {aim.y}");
        Assert.Equal(1, pv.Stickman.localScale.x);
        Assert.Equal(45, Angle(mapper.transform.localRotation), 0.5);
        Assert.Equal(45, Angle(cross.transform.rotation), 0.5);
        // A second later the weapon has swung back to within 5° of rest.
        Engine.Run(1);
        Assert.True(Angle(mapper.transform.localRotation) < 5);
    }

    [Fact]
    public void ColourAnimatorAndEffectsFollowTheModel()
    {
        // The first three seconds are invulnerable: the colour pulses; then a hit flashes.
        Play.Load("Battle");
        var pv = Calm(1);
        var p = pv.character;
        var animator = pv.Animator;
        var body = pv.spritesToColorize[0];
        // Calm(1) is still inside the first 3 s, so the colour is pulsing. By 5.5 s it is black.
        Assert.NotEqual(Color.black, body.color);
        Engine.Run(4.5f);
        Assert.Equal(Color.black, body.color);
        // Clearing Hit first means the true value read next comes from this Suffer. The hurt
        // colour lasts under 0.55 s.
        animator.ResetTrigger("Hit");
        p.Suffer(10);
        Assert.Equal(pv.HurtColor, body.color);
        Assert.True(animator.GetBool("Hit"));
        Engine.Run(0.55f);
        Assert.Equal(Color.black, body.color);

        p.MoveLeft();
        Assert.True(animator.GetBool("Moving"));
        Assert.Equal(0.8f, animator.GetFloat("Run"));
        p.Jump();
        Assert.True(animator.GetBool("Jump"));
        Engine.Run(1.1f);
        Assert.False(animator.GetBool("Moving"));
        Assert.False(animator.GetBool("Jump"));

        // Melee attacks trigger the animator, ranged ones do not, and a weapon change clears it.
        var ahead = pv.weaponOrigin.position + Vector3.right;
        // The first shot, made before any gun is picked up, sets AttackTrigger. The AK pickup then
        // clears it and sets GunType to 2.
        p.Shoot(ahead, Vector3.zero);
        Assert.True(animator.GetBool("AttackTrigger"));
        p.PickupItem(Gun(WT.Ak));
        Assert.False(animator.GetBool("AttackTrigger"));
        Assert.Equal(2, animator.GetInteger("GunType"));
        // Ammo and a medkit go in before Reload and Heal, and the AK shot leaves AttackTrigger
        // off.
        p.PickupItem(new Item(Item.Type.Ammo, WT.Ak, 30));
        p.PickupItem(new Item(Item.Type.Medkit));
        p.Shoot(ahead, Vector3.zero);
        Assert.False(animator.GetBool("AttackTrigger"));

        p.Reload();
        Assert.True(pv.reloadEffect.activeSelf);
        // The reload effect is gone within 2.1 s and the heal effect within 5.1 s.
        Engine.Run(2.1f);
        Assert.False(pv.reloadEffect.activeSelf);
        p.Heal();
        Assert.True(pv.healEffect.activeSelf);
        Engine.Run(5.1f);
        Assert.False(pv.healEffect.activeSelf);

        p.Suffer(200);
        Assert.True(animator.GetBool("Dead"));
        // A lethal hit sets Dead and switches off every hit zone, inactive ones included.
        Assert.All(pv.GetComponentsInChildren<View.HitZone>(true), z => Assert.False(z.gameObject.activeSelf));
    }

    [Fact]
    public void BloodGoesAndZoneDamageFlashesInEasedSteps()
    {
        Play.Load("Battle");
        var blood = Object.Instantiate(Controller.Game.Instance.blood, Vector3.zero, Quaternion.identity);
        var flash = Object.FindObjectsOfType<Image>().Single(i => i.name == "DamageFlash");
        var steps = new List<int>();
        flash.GetComponent<SA>().OnStepComplete.AddListener(steps.Add);
        flash.GetComponent<SA>().OnComplete.AddListener(() => steps.Add(-1));
        MessageSystem.MessageManager.Dispatch(Controller.Player.Event.SectorDamageReceived);
        Engine.Frame();
        // One frame after the damage message, the flash alpha is about 0.278. Steps 0 and 1 then
        // complete before OnComplete fires, ending at alpha 0.
        Assert.Equal(0.278f, flash.color.a, 0.01);
        Engine.Run(0.45f);
        // The blood copy lasts past 0.45 s and is gone by 0.55 s.
        Assert.True(blood);
        Assert.Equal(new[] {0, 1, -1}, steps);
        Assert.Equal(0, flash.color.a);
        Engine.Run(0.1f);
        Assert.False(blood);
    }

    [Fact]
    public void SmallBehavioursRunInAScene()
    {
        View.WaveAnimation wave = null;
        SpriteRenderer iso = null, arm = null, leg = null;
        var orders = new List<SpriteRenderer>();
        UI.TimeProcess process = null;
        TestScript script = null;
        Assets.Scripts.Test test = null;
        var red = new Sprite {name = "arm"};
        // Registered under Characters/Red and named arm, this sprite replaces the Arm child's
        // sprite of the same name. Leg has no match and keeps its own sprite.
        Resources.Register("Characters/Red", red);
        Load("Behaviours", () =>
        {
            (wave = On<View.WaveAnimation>("Wave", null, 0, 5)).amplitude = 2;
            (iso = On<SpriteRenderer>("Iso", null, 0, 2.35f)).gameObject.AddComponent<IsometricSpriteRenderer>();
            // Each pass makes its own IncreaseSortingOrder object with one sprite under it, and
            // the two sprites end up 1000 apart.
            for (var i = 0; i < 2; i++) orders.Add(On<SpriteRenderer>("Sprite", On<IncreaseSortingOrder>("Order").transform));
            (process = On<UI.TimeProcess>("Process")).Duration = 10;
            process.Text = process.gameObject.AddComponent<Text>();
            process.Image = process.gameObject.AddComponent<Image>();
            (script = On<TestScript>("Script")).LevelOfSomething = 5;
            test = On<Assets.Scripts.Test>("Test");
            On<Assets.Scripts.Test>("Other");
            var skin = On<ReSkinAnimation>("Skin");
            skin.spriteSheetName = "Red";
            (arm = On<SpriteRenderer>("Arm", skin.transform)).sprite = new Sprite {name = "arm"};
            (leg = On<SpriteRenderer>("Leg", skin.transform)).sprite = new Sprite {name = "leg"};
        });
        Engine.Run(2.5f);
        // An amplitude of 2 around the starting height of 5 gives y = 5 + 2·sin(time).
        Assert.Equal(5 + 2 * Mathf.Sin(Time.time), wave.transform.position.y, 0.001);
        Assert.Equal(-23, iso.sortingOrder);
        Assert.Equal(1000, orders[1].sortingOrder - orders[0].sortingOrder);
        // With a duration of 10, after 2.5 s the 7.5 s left shows as 7s and the fill sits between
        // 0.25 and 0.26.
        Assert.Equal("7s", process.Text.text);
        Assert.InRange(process.Image.fillAmount, 0.25f, 0.26f);
        Assert.Equal(1, script.LevelOfSomething);
        Assert.Same(red, arm.sprite);
        Assert.Equal("leg", leg.sprite.name);

        var events = On<AnimationEventExample>("Events");
        // Without an AudioSource the call only logs, and with one it plays once.
        events.PlayAudioClip(new AudioClip());
        Assert.Contains("Audio source or clip missing", Engine.Logged);
        events.audioSource = events.gameObject.AddComponent<AudioSource>();
        events.PlayAudioClip(new AudioClip());
        Assert.Equal(1, events.audioSource.played);
        test.Changed();
        // Calling Changed on one Test reaches every Test in the scene, Other included.
        Assert.Contains("Test Knows that object Test is changed", Engine.Logged);
        Assert.Contains("Other Knows that object Test is changed", Engine.Logged);
    }

    static StickmanStrike.Map.Map Strike(params (Team side, int size)[] sets)
    {
        StickmanStrike.Map.Map map = null;
        Load("Strike", () =>
        {
            map = On<StickmanStrike.Map.Map>("Map");
            map.PositionSets = sets.Select(s =>
            {
                var set = On<Set>("Set", map.transform);
                set.Side = s.side;
                set.Positions = Enumerable.Range(0, s.size).Select(i => Scenes.Obj("Position", set.transform, i).transform).ToArray();
                return set;
            }).ToArray();
            map.UserPrefab = Engine.Prefab(Scenes.Obj("User"));
            map.UserPrefab.AddComponent<SUser>();
            map.BotPrefabs = new[] {Engine.Prefab(Scenes.Obj("BotA")), Engine.Prefab(Scenes.Obj("BotB"))};
            foreach (var bot in map.BotPrefabs) bot.AddComponent<Assets.Scripts.StickmanStrike.Player.Bot>();
        });
        // Reseeding after the load keeps spawning reproducible, whatever the scene load drew from
        // Random.
        Random.InitState(1);
        return map;
    }

    static List<StickmanStrike.Player.Player> Spawned() => Object.FindObjectsOfType<StickmanStrike.Player.Player>().ToList();

    [Fact]
    public void StrikeSpawnsOverALeftAndARightSetThatFit()
    {
        Strike((Team.Left, 6), (Team.Left, 3), (Team.Right, 6), (Team.Right, 3)).Init(5);
        Assert.Single(Spawned().OfType<SUser>());
        var places = Spawned().Select(p => p.transform.parent).Distinct().ToList();
        // Init(5) puts six players on distinct positions, all in exactly two sets, one per side.
        Assert.Equal(6, places.Count);
        var used = places.Select(p => p.parent.GetComponent<Set>()).Distinct().ToList();
        Assert.Equal(2, used.Count);
        Assert.NotEqual(used[0].Side, used[1].Side);

        // Fewer bots when no sets fit, none when a side has no set.
        Strike((Team.Left, 2), (Team.Right, 2)).Init(9);
        // With only two positions per side, Init(9) does not fit: an error is logged and 2 to 4
        // players spawn.
        Assert.Contains("Error: There is no suitable position sets", Engine.Logged);
        Assert.InRange(Spawned().Count, 2, 4);
        Strike((Team.Left, 6)).Init(5);
        Assert.Empty(Spawned());
        // The user alone is one player, on whichever side.
        var alone = Strike((Team.Left, 1), (Team.Right, 1));
        for (var i = 1; i <= 4; i++)
        {
            // Players from earlier calls stay, so each Init(0) adds the user alone and the count
            // climbs from 1 to 4.
            alone.Init(0);
            Assert.Equal(i, Spawned().Count);
        }
    }

    static PointerEventData At(float x, float y) => new PointerEventData {position = new Vector2(x, y)};

    [Fact]
    public void JoysticksWriteRoundedInputIntoThePlayerController()
    {
        PlayerController controller = null;
        VirtualJoystick move = null, aim = null;
        Load("Joystick", () =>
        {
            (controller = On<PlayerController>("Player")).tag = "Player";
            move = On<VirtualJoystick>("MoveStick", null, 100, 100);
            (aim = On<VirtualJoystick>("AimStick", null, 300, 100)).isRightJoystick = true;
            foreach (var stick in new[] {move, aim})
            {
                stick.gameObject.AddComponent<Image>();
                On<Image>("Knob", stick.transform);
            }
        });

        // Half the size up and right: (0.75, 0.75), clamped, rounded to (1, 1).
        move.OnPointerDown(At(150, 150));
        Assert.True(controller.isMobileInput);
        Assert.Equal(new Vector2(1, 1), controller.InputMobileVectorMove);
        move.OnDrag(At(100, 60));
        // Dragging to (100, 60), below the centre, gives (0, -1).
        Assert.Equal(new Vector2(0, -1), controller.InputMobileVectorMove);
        move.OnPointerUp(At(0, 0));
        Assert.False(controller.isMobileInput);
        Assert.Equal(Vector2.zero, ((RectTransform) move.transform.GetChild(0)).anchoredPosition);
        // Releasing recentres the knob and ends mobile input but leaves the last move vector in
        // place.
        Assert.Equal(new Vector2(0, -1), controller.InputMobileVectorMove);

        // The right stick aims instead of moving.
        aim.OnPointerDown(At(250, 100));
        // Pressed left of its centre, the right stick writes (-1, 0) to the attack vector, not the
        // move vector.
        Assert.Equal(new Vector2(-1, 0), controller.InputMobileVectorAttack);
        aim.OnPointerUp(At(0, 0));
        Assert.False(controller.isAttackMobile);
    }
}
