/*
 * Drives the Battle scene through xUnit facts that load it, place characters, press HUD controls
 * through the pointer interfaces and advance the engine clock, then check model state and HUD
 * texts. Round is the setup most facts start from: it moves every non-player character to sector
 * 0, places the player and the listed characters in sector 15, switches the bot controllers on or
 * off and runs on past the input lock. Hud, Text and Hold find and press controls by name. Fire
 * turns a character's model place into a screen point and taps the fire field there. Armed hands a
 * character a weapon with 12 rounds.
 */
using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class CombatTests
{
    /// <summary>
    /// Battle with the player at 0.5 in sector 15 and characters at the given places there (the rest elsewhere),
    /// run past the 5 s lock, their bots on or off.
    /// </summary>
    static Character[] Round(bool botsOn, params float[] bots)
    {
        Play.Load("Battle");
        var all = Model.Game.instance.Characters;
        // Index 0 is treated as the player. Its position is set below, and it is returned first.
        all.ForEach(c => c.sector = c.isPlayer ? 15 : 0);
        all[0].position = 0.5f;
        // bots[i] places character i + 1, so Round(false, 0.55f, 0.6f) puts all[1] at 0.55 and
        // all[2] at 0.6 beside the player at 0.5.
        for (var i = 0; i < bots.Length; i++)
        {
            all[i + 1].sector = 15;
            all[i + 1].position = bots[i];
        }
        Engine.Frame();
        // Every Controller.Bot found is switched, including any on the player, since nothing
        // filters it out here.
        Object.FindObjectsOfType<Controller.Bot>().ToList().ForEach(b => b.enabled = botsOn);
        // A run of 5.1 s clears the 5 s input lock with 0.1 s to spare.
        Engine.Run(5.1f);
        // Returns the player, then the placed characters in the order of the bots arguments.
        return all.Take(bots.Length + 1).ToArray();
    }

    /// <summary>
    /// Matches by GameObject name among all loaded components of T. First throws if nothing
    /// matches, so a missing HUD element fails the test at once.
    /// </summary>
    static T Hud<T>(string name) where T : Component =>
        Object.FindObjectsOfType<T>().First(c => c.name == name);

    static string Text(string name) => Hud<UnityEngine.UI.Text>(name).text;

    /// <summary>
    /// The casts throw unless the component handles both pointer down and pointer up. The same
    /// event object, with its screen position, is sent to both.
    /// </summary>
    static void Hold(Component c, float seconds, Vector2 at = default)
    {
        var e = new PointerEventData {position = at};
        ((IPointerDownHandler) c).OnPointerDown(e);
        Engine.Run(seconds);
        ((IPointerUpHandler) c).OnPointerUp(e);
    }

    /// <summary>Fires the fire field at a point of the character's body (height y over its feet).</summary>
    static void Fire(Character at, float y = 20) =>
        Hold(Hud<UI.FireField>("Fire"), 0.01f, Camera.main.WorldToScreenPoint(
            View.Location.modelPositionToWorld(at.position, at.sector, at.location) + Vector3.up * y));

    /// <summary>
    /// The weapon item has value 12. The 11 and 10 rounds expected after shots in the fire-field
    /// test count down from this 12.
    /// </summary>
    static Character Armed(Character c, Weapon.WeaponType type = Weapon.WeaponType.Pistol)
    {
        c.PickupItem(new InventoryItem(InventoryItem.Type.Weapon, type, 12));
        return c;
    }

    [Fact]
    public void LocationLoadsWithItsCharactersAndBoxesAndLocksInputFiveSeconds()
    {
        Play.Load("Battle");
        Engine.Frame();
        var game = Model.Game.instance;
        // Loading Battle alone, with no Round, must load Location_15 and show exactly the
        // characters and boxes of sector 15 location 0.
        Assert.True(SceneManager.GetSceneByName("Location_15").isLoaded);
        var views = Object.FindObjectsOfType<View.Character>().Select(v => v.character).ToList();
        // Both sides are ordered by position, so the comparison does not depend on the order in
        // which objects are found.
        Assert.Equal(game.Characters.Where(c => c.sector == 15 && c.location == 0).OrderBy(c => c.position),
            views.OrderBy(c => c.position));
        Assert.Equal(game.lootboxes.Count(l => l.sector == 15 && l.location == 0), Object.FindObjectsOfType<View.Lootbox>().Length);

        var player = game.Characters[0];
        var start = player.position;
        // Right after load the countdown reads 4s. Holding Right for 4.8 s leaves the player where
        // it was, because input is still locked.
        Assert.Equal("4s", Text("StartTimeout"));
        Hold(Hud<UI.CharacterActionButton>("Right"), 4.8f);
        Assert.Equal(start, player.position);
        Assert.Equal("0s", Text("StartTimeout"));
        // Another 0.2 s passes the 5 s mark, after which the countdown text object no longer
        // exists.
        Engine.Run(0.2f);
        Assert.DoesNotContain(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.name == "StartTimeout");
    }

    [Fact]
    public void HoldingLeftOrAMovementPadMovesThePlayerAndTurnsIt()
    {
        // A round left without input, as before a Restart, must not move the next round's player too.
        Play.Load("Battle");
        var player = Round(false)[0];
        // The distance moved in one frame is the movement step scaled by the engine frame step.
        var step = player.MovementStep() * Engine.FrameStep;
        Hold(Hud<UI.CharacterActionButton>("Left"), 1);
        // The press dispatches once, then every frame while held.
        Assert.Equal(0.5f - 31 * step, player.position, 4);
        Assert.Equal(Vector2.left, player.direction);

        // The movement pad is added under the Controls object. Moving its anchored position 60 to
        // the right works like a stick pushed right.
        var pad = Scenes.Add<Pad>("MovePad", Hud<Transform>("Controls"));
        pad.type = Pad.Type.Movement;
        Engine.Frame();
        var before = player.position;
        pad.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(60, 0);
        Engine.Run(1);
        // The pad gives no extra step for a press: over the 1 s run it adds one step per frame, 30
        // in all.
        Assert.Equal(before + 30 * step, player.position, 4);
        Assert.Equal(Vector2.right, player.direction);
    }

    [Fact]
    public void MovementStepRoomsFasterOutdoorsSlowerBotsSlowerStillFacingKeptAfterAShot()
    {
        var all = Round(false, 0.6f);
        var player = all[0];
        // In sector 15 location 0 the step is 0.03 × 1.2 = 0.036. A bot gets 0.6 of that, which is
        // 0.0216.
        var corner = player.MovementStep();
        Assert.Equal(0.03f * 1.2f, corner, 5);
        Assert.Equal(corner * 0.6f, all[1].MovementStep(), 5);
        // In sector 14 the step is 5/8 of 0.036, which is 0.0225. In location 1 it is five times
        // 0.036, which is 0.18.
        player.sector = 14;
        Assert.Equal(corner * 5 / 8, player.MovementStep(), 5);
        player.location = 1;
        Assert.Equal(corner * 5, player.MovementStep(), 5);
        // Back to sector 15 location 0, so the moves below use the 0.036 step.
        player.sector = 15;
        player.location = 0;

        // From 0.001, one left move stops at 0 rather than going below it.
        player.position = 0.001f;
        player.MoveLeft();
        Assert.Equal(0, player.position);
        // After a shot to the right, the player keeps facing right for a while, so a left move
        // does not turn it. After 1.1 s a left move turns it again.
        player.Shoot(Vector3.zero, Vector3.right);
        player.MoveLeft();
        Assert.Equal(Vector2.right, player.direction);
        Engine.Run(1.1f);
        player.MoveLeft();
        Assert.Equal(Vector2.left, player.direction);
    }

    [Fact]
    public void TheFireFieldShootsTheNearestOtherCharacterCostingARoundAndKeepingTheDelay()
    {
        var all = Round(false, 0.55f, 0.6f);
        // Pinning both min and max damage to 20 makes every pistol hit exactly 20, so the hp
        // values below are exact.
        var config = Controller.Game.Instance.GetWeaponConfig(Weapon.WeaponType.Pistol);
        config.minDamage = config.maxDamage = 20;
        var player = Armed(all[0]);

        // The tap lands on all[2]'s body, yet all[1] is hit. all[1] is the nearest other character
        // to the player at 0.5. The shot costs one of the 12 rounds.
        Fire(all[2]);
        Assert.Equal(80, all[1].hp);
        Assert.Equal(100, all[2].hp);
        Assert.Equal(11, player.WeaponAmmoLoaded());
        Assert.Single(Object.FindObjectsOfType<DestroyAfterDelay>());

        // An immediate second tap is refused by the firing delay. After 0.4 s the same tap, 36
        // above the feet, takes 30 hp, 80 to 50, using one more round.
        Fire(all[1], 36);
        Assert.Equal(80, all[1].hp);
        Engine.Run(0.4f);
        Fire(all[1], 36);
        Assert.Equal(50, all[1].hp);
        Assert.Equal(10, player.WeaponAmmoLoaded());

        Engine.Run(0.4f);
        // Holding the field for 1 s at screen point (1280, 0) fires repeatedly and spends three
        // rounds, 10 to 7.
        Hold(Hud<UI.FireField>("Fire"), 1, new Vector2(1280, 0));
        Assert.Equal(7, player.WeaponAmmoLoaded());
    }

    [Fact]
    public void ADirectionPadAimsAndShootsTheStickDirection()
    {
        var all = Round(false, 0.45f);
        Armed(all[0]);
        // This pad's type is left at its default, unlike the movement pad, which had its type set
        // explicitly.
        var pad = Scenes.Add<Pad>("AimPad", Hud<Transform>("Controls"));
        Engine.Frame();
        // Pushing the stick 50 to the left must, within one frame, turn the player left and hurt
        // all[1], which stands to its left at 0.45.
        pad.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-50, 0);
        Engine.Frame();
        Assert.Equal(Vector2.left, all[0].direction.normalized);
        Assert.True(all[1].hp < 100);
    }

    [Fact]
    public void TheLethalHitLogsCountsAndLeavesAChestWithTheVictimsThings()
    {
        var all = Round(false, 0.6f);
        var game = Model.Game.instance;
        var (player, victim) = (Armed(all[0]), Armed(all[1], Weapon.WeaponType.Shotgun));
        // The victim carries a shotgun and a medkit, so the chest it leaves behind can be checked
        // for both.
        victim.inventory.PutItem(new InventoryItem(InventoryItem.Type.Medkit));
        // With 1 hp, any hit kills.
        victim.hp = 1;
        var alive = game.CharactersAlive.Count;
        var events = new System.Collections.Generic.List<AchievementsManager.TrackedEvent>();
        System.Action<AchievementsManager.TrackedEvent> track = events.Add;
        // Tracked events are collected only for this one shot, then the subscription is removed.
        MessageSystem.MessageManager.Subscribe(track);

        Fire(victim);
        MessageSystem.MessageManager.Unsubscribe(track);
        // A gun kill raises Kill and then KillGun, in that order.
        Assert.Equal(new[] {AchievementsManager.TrackedEvent.Kill, AchievementsManager.TrackedEvent.KillGun}, events);
        // The victim's place equals the alive count before its death. With 20 alive, the victim
        // gets place 20 and 19 remain.
        Assert.Equal(alive, victim.place);
        Assert.Equal(player.name, victim.killedBy);
        Assert.Equal(alive - 1, game.CharactersAlive.Count);
        Assert.Equal(1, player.killed);
        Assert.Equal("1", Text("Kills"));
        Assert.Equal((alive - 1).ToString(), Text("Alive"));
        Assert.Equal(player.name, Text("Killer"));
        Assert.Equal(victim.name, Text("Victim"));
        // Single requires exactly one chest view after the kill. It sits at the victim's position.
        var chest = Object.FindObjectsOfType<View.Lootbox>().Single(l => l.lootbox.type == LootBox.Type.Chest).lootbox;
        Assert.Equal(victim.position, chest.position);
        Assert.Contains(chest.inventory.items, i => i.type == InventoryItem.Type.Weapon && i.weaponType == Weapon.WeaponType.Shotgun);
        Assert.Contains(chest.inventory.items, i => i.type == InventoryItem.Type.Medkit);
    }

    [Fact]
    public void TheDeadAndTheInvulnerableTakeNoHits()
    {
        var all = Round(false, 0.55f);
        Armed(all[0]);
        // Setting sectorChangeTime to now makes the target invulnerable, so the shot leaves all
        // 100 hp.
        all[1].sectorChangeTime = Time.time;
        Fire(all[1]);
        Assert.Equal(100, all[1].hp);

        // After 3 s the target can be hurt again. It is set to 1 hp and shot twice, 0.5 s apart.
        Engine.Run(3);
        all[1].hp = 1;
        Fire(all[1]);
        Engine.Run(0.5f);
        Fire(all[1]);
        var hp = all[1].hp;
        Assert.True(hp <= 0);
        // Once the target is dead, ReceiveDamage and Suffer leave hp unchanged, Suffer returns
        // false, and the shooter's kill count stays 1.
        all[1].ReceiveDamage(all[0], Vector3.zero);
        Assert.False(all[1].Suffer(10));
        Assert.Equal(hp, all[1].hp);
        Assert.Equal(1, all[0].killed);
    }

    [Fact]
    public void ABotArmsItselfThenShootsThePlayerInReach()
    {
        // With bots on, the bot at 0.6 already holds a pistol when the round starts and hurts the
        // player within one more second.
        var all = Round(true, 0.6f);
        Assert.Equal(Weapon.WeaponType.Pistol, all[1].WeaponType(false));
        Engine.Run(1);
        Assert.True(all[0].hp < 100);
    }

    [Fact]
    public void ABotClosesInBeyondItsReachWandersWithNobodyInRangeAndGoesUpAStageACall()
    {
        var all = Round(false, 0.6f, 0.02f);
        // Ordered by position, bots[0] controls all[2] at 0.02 and bots[1] controls all[1] at 0.6.
        var bots = Object.FindObjectsOfType<Controller.Bot>().Where(b => !b.character.isPlayer).OrderBy(b => b.character.position).ToList();
        // Both bots are set to stage 99 before they are enabled. The far bot gets ShootRange 0.
        bots.ForEach(b => (b.WeaponStage, b.enabled) = (99, true));
        bots[0].ShootRange = 0;
        Engine.Run(1);
        // After 1 s, all[1] has moved west toward the player, all[2] has moved east from 0.02, and
        // the player is unhurt.
        Assert.True(all[1].position < 0.6f);
        Assert.True(all[2].position > 0.02f);
        Assert.Equal(100, all[0].hp);

        // With stage 0 and a birthTime 31 s in the past, the first SetWeapon grants a pistol.
        // After three calls the stage reads 2 and the weapon is a pistol or a shotgun.
        bots[0].WeaponStage = 0;
        all[2].birthTime = Time.time - 31;
        bots[0].SetWeapon();
        Assert.Equal(Weapon.WeaponType.Pistol, all[2].WeaponType(false));
        bots[0].SetWeapon();
        bots[0].SetWeapon();
        Assert.Equal(2, bots[0].WeaponStage);
        Assert.Contains(all[2].WeaponType(false), new[] {Weapon.WeaponType.Pistol, Weapon.WeaponType.Shotgun});

        // The last stage grants from the whole list.
        (bots[1].WeaponStages, bots[1].WeaponStage) = (new[] {Weapon.WeaponType.Sniper}, 0);
        // Sniper is the only entry in the list, so stage 0 is the last stage and the grant is a
        // sniper.
        bots[1].SetWeapon();
        Assert.Equal(Weapon.WeaponType.Sniper, all[1].WeaponType(false));
    }
}
