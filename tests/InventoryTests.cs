/*
 * Exercises the inventory rules in the Battle scene: weapon slots and reload, the automatic reload
 * or switch on the last round, healing, jumping, loot boxes and carry limits. Start loads the
 * scene and hands over to Calm, which turns the bot controllers off half a second in and then runs
 * past the 5 s start lock. The restart test calls Calm alone after its own restart. Most facts
 * drive the HUD through Do and read results from model items through Stock, or from HUD texts by
 * name. Box builds a loot box at a character's place, registers it with the model and the location
 * view, and raises the location-changed event so the loot watcher finds it.
 */
using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Item = Model.InventoryItem;
using W = Model.Weapon.WeaponType;

/// <summary>Weapon slots and ammo, heal and jump, loot.</summary>
public class InventoryTests
{
    /// <summary>Battle past its start timeout, with the bots' minds off so nobody shoots the player.</summary>
    static Character Start()
    {
        Play.Load("Battle");
        return Calm();
    }

    static Character Calm()
    {
        // 0.5 s first, then the bots are switched off. 0.5 + 4.6 = 5.1 s in total clears the input
        // lock.
        Engine.Run(0.5f);
        foreach (var bot in Object.FindObjectsOfType<Controller.Bot>()) bot.enabled = false;
        Engine.Run(4.6f);
        // The player is read from the controller, so after a restart this is the new round's
        // player.
        return Controller.Game.Instance.Player();
    }

    /// <summary>
    /// Any non-empty reply from Program.Command fails the assertion, and the reply appears in the
    /// failure message.
    /// </summary>
    static void Do(string command) => Assert.Equal("", Program.Command(command));

    /// <summary>
    /// First throws if no Text has that name, so the test fails at the lookup.
    /// </summary>
    static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;

    /// <summary>
    /// Returns the first item matching both type and weapon type, or null. Medkit lookups depend on
    /// Fist being a medkit's weapon type, which is the default here.
    /// </summary>
    static Item Stock(Character c, Item.Type type, W weapon = W.Fist) =>
        c.inventory.items.Find(i => i.type == type && i.weaponType == weapon);

    static LootBox Box(Character near, LootBox.Type type, params Item[] items)
    {
        // The box is placed at the character's sector and position, so it is within reach at once.
        var box = new LootBox {sector = near.sector, position = near.position, type = type};
        box.inventory.items.AddRange(items);
        Model.Game.instance.lootboxes.Add(box);
        View.Location.Instance.StageLootBox(box);
        // Found as a location load finds its boxes.
        Object.FindObjectOfType<UI.LootUIWatcher>().OnLocationChange(Controller.Game.Event.LocationChanged);
        // One frame lets the newly staged box view and the watcher settle before the test reads
        // them.
        Engine.Frame();
        return box;
    }

    static View.Lootbox ViewOf(LootBox box) => Object.FindObjectsOfType<View.Lootbox>().First(v => v.lootbox == box);

    [Fact]
    public void SlotsSwitchAndReloadFromTheHud()
    {
        var p = Start();
        // An AK with 10 loaded and 5 spare shows as loaded / spare: 10 / 5.
        p.PickupItem(new Item(Item.Type.Weapon, W.Ak, 10, true));
        p.PickupItem(new Item(Item.Type.Ammo, W.Ak, 5));
        Assert.Equal("10 / 5", Text("Ammo1"));

        // Tapping the active slot starts a reload. After 2.1 s all 5 spare rounds are loaded,
        // giving 15 / 0.
        Do("click Slot1");
        Assert.True(p.isReloading);
        Engine.Run(2.1f);
        Assert.Equal("15 / 0", Text("Ammo1"));

        // The slot labels are checked after each switch. With slot 1 active, SlotName1 reads
        // Second slot. After ChangeWeapon returns to slot 0, SlotName2 reads First slot.
        Do("click Slot2");
        Assert.Equal(1, p.ActiveWeaponSlot);
        Assert.Equal("Second slot", Text("SlotName1"));
        Assert.Equal("15 / 0", Text("Ammo1"));
        Do("click ChangeWeapon");
        Assert.Equal(0, p.ActiveWeaponSlot);
        Assert.Equal("First slot", Text("SlotName2"));

        // A slot set to ignore taps does not switch.
        Object.FindObjectsOfType<UI.PlayerWeapon>().ToList().ForEach(s => s.handleClicks = false);
        // handleClicks is false on every PlayerWeapon, so the tap must leave slot 0 active.
        Do("click Slot2");
        Assert.Equal(0, p.ActiveWeaponSlot);
    }

    [Fact]
    public void AfterARestartActionsReachOnlyTheNewPlayer()
    {
        Start();
        // A Restart message and one frame begin a new round. ChangeWeapon must then act on the
        // player returned by Calm and move it to slot 1.
        MessageSystem.MessageManager.Dispatch(UI.Battle.Event.Restart);
        Engine.Frame();
        var p = Calm();
        Do("click ChangeWeapon");
        Assert.Equal(1, p.ActiveWeaponSlot);
    }

    [Fact]
    public void ReloadFillsOnlyTheGapAndAShotOrSwitchCancelsIt()
    {
        var p = Start();
        // 25 loaded with 20 spare: the reload fills up to 30, takes only the 5 missing rounds, and
        // leaves 15 spare.
        p.PickupItem(new Item(Item.Type.Weapon, W.Ak, 25, true));
        p.PickupItem(new Item(Item.Type.Ammo, W.Ak, 20));
        Do("click Reload");
        Engine.Run(2.1f);
        Assert.Equal(30, p.Weapons[0].value);
        Assert.Equal(15, Stock(p, Item.Type.Ammo, W.Ak).value);

        // From 20 rounds, one reload is cut short by a shot and a second by a slot change, so
        // nothing is loaded. The shot leaves 19, and the spare count stays 15.
        p.Weapons[0].value = 20;
        p.Reload();
        p.Shoot(Vector3.zero, Vector3.right);
        p.Reload();
        p.ChangeActiveWeaponSlot();
        Engine.Run(2.1f);
        Assert.False(p.isReloading);
        Assert.Equal(19, p.Weapons[0].value);
        Assert.Equal(15, Stock(p, Item.Type.Ammo, W.Ak).value);
    }

    [Fact]
    public void TheLastRoundReloadsOrSwitchesByItself()
    {
        var p = Start();
        // The AK takes slot 0 with 1 round and the pistol slot 1. Slot 0 is made active again
        // before the AK ammo arrives.
        p.PickupItem(new Item(Item.Type.Weapon, W.Ak, 1, true));
        p.PickupItem(new Item(Item.Type.Weapon, W.Pistol, 3, true));
        p.ActiveWeaponSlot = 0;
        p.PickupItem(new Item(Item.Type.Ammo, W.Ak, 4));
        // Firing the last round with spare ammo starts a reload without any command. All 4 spare
        // rounds are loaded.
        p.Shoot(Vector3.zero, Vector3.right);
        Assert.True(p.isReloading);
        Engine.Run(2.1f);
        Assert.Equal(4, p.Weapons[0].value);

        // With no spare rounds left, firing the last round switches to slot 1 instead.
        p.Weapons[0].value = 1;
        p.Shoot(Vector3.zero, Vector3.right);
        Assert.Equal(1, p.ActiveWeaponSlot);

        // Slot 1 fires its last round while slot 0 is empty, so the player stays on slot 1.
        p.Weapons[1].value = 1;
        p.Weapons[0].value = 0;
        p.Shoot(Vector3.zero, Vector3.right);
        Assert.Equal(1, p.ActiveWeaponSlot);
    }

    [Fact]
    public void HealSpendsAMedkitAfterFiveSeconds()
    {
        var p = Start();
        p.PickupItem(new Item(Item.Type.Medkit));
        // Changed runs after hp is set directly, before the HUD's medkit text is checked.
        p.hp = 50;
        p.Changed();
        Assert.Equal("1/3", Text("Medkits"));

        Do("click Heal");
        // While a heal is running, the Heal button's image is half transparent.
        Assert.Equal(0.5f, Object.FindObjectsOfType<Image>().First(i => i.name == "Heal").color.a);
        // Nothing is healed at 4.5 s. By 5.1 s one medkit has added 30 hp, 50 to 80, so the bar
        // fills to 0.8 and the medkits read 0/3.
        Engine.Run(4.5f);
        Assert.Equal(50, p.hp);
        Engine.Run(0.6f);
        Assert.Equal("80", Text("HP"));
        Assert.Equal("0/3", Text("Medkits"));
        Assert.Equal(0.8f, Object.FindObjectsOfType<Image>().First(i => i.name == "HealthBar").fillAmount, 3);
    }

    [Fact]
    public void HealCapsAt100AndMovingOrDyingCancelsIt()
    {
        var p = Start();
        // A single medkit item with value 2 holds two kits.
        p.PickupItem(new Item(Item.Type.Medkit, W.Fist, 2));
        p.hp = 85;
        // 85 plus the heal is capped at 100. This uses one of the two kits.
        p.Heal();
        Engine.Run(5.1f);
        Assert.Equal(100, p.hp);

        p.hp = 50;
        // Two Heal taps and then a 0.2 s Left hold: moving cancels the heal, hp stays 50, and the
        // last kit is kept.
        Do("click Heal");
        Do("click Heal");
        Do("hold Left 0.2");
        Engine.Run(5.1f);
        Assert.Equal(50, p.hp);
        Assert.Equal(1, Stock(p, Item.Type.Medkit).value);

        // A heal starts, then 60 damage at 50 hp kills the player. The heal never completes, and
        // one kit remains.
        p.Heal();
        p.Suffer(60);
        Engine.Run(5.1f);
        Assert.True(p.hp <= 0);
        Assert.Equal(1, Stock(p, Item.Type.Medkit).value);
    }

    [Fact]
    public void JumpLastsASecondAndDoesNotOverlap()
    {
        var p = Start();
        // A tap at 0.6 s does not extend the jump, which is over by 1.0 s. A later tap starts a
        // new jump that is still running 0.6 s on.
        Do("click Jump");
        Assert.True(p.isJumping);
        Engine.Run(0.6f);
        Do("click Jump");
        Engine.Run(0.4f);
        Assert.False(p.isJumping);
        Do("click Jump");
        Engine.Run(0.6f);
        Assert.True(p.isJumping);
    }

    [Fact]
    public void LootIsTakenByButtonPanelAndChest()
    {
        var p = Start();
        // One PickupLoot tap takes one item: the medkit count reads 1/3 and one item is left in
        // the box.
        var box = Box(p, LootBox.Type.Loot, new Item(Item.Type.Medkit), new Item(Item.Type.Ammo, W.Pistol, 20));
        Do("click PickupLoot");
        Assert.Equal("1/3", Text("Medkits"));
        Assert.Single(box.inventory.items);

        box = Box(p, LootBox.Type.Loot, new Item(Item.Type.Medkit), new Item(Item.Type.Ammo, W.Ak, 7), new Item(Item.Type.Ammo, W.Sniper, 3));
        // The box view lists all three items. Clicking the second item takes only the 7 AK rounds.
        var view = ViewOf(box);
        Assert.Equal(3, view.items.Count);
        view.items[1].OnPointerClick(null);
        Assert.Equal(7, Stock(p, Item.Type.Ammo, W.Ak).value);
        // TakeAll empties the box, and after one frame its view is gone.
        ViewOf(box).TakeAll();
        Engine.Frame();
        Assert.Equal(3, Stock(p, Item.Type.Ammo, W.Sniper).value);
        Assert.DoesNotContain(Object.FindObjectsOfType<View.Lootbox>(), v => v.lootbox == box);

        // A bot is moved into the player's place with an extra medkit and then killed. When the
        // player stands at the bot's position, its things are taken without any command, the
        // medkits reach 3/3, and no exception is logged.
        var bot = Model.Game.instance.CharactersAlive.First(c => !c.isPlayer);
        bot.sector = p.sector;
        bot.location = p.location;
        bot.inventory.items.Add(new Item(Item.Type.Medkit));
        bot.Suffer(500, "test");
        p.position = bot.position;
        p.Changed();
        Engine.Run(0.2f);
        Assert.Equal("3/3", Text("Medkits"));
        Assert.DoesNotContain(Engine.Logged, l => l.Contains("Exception"));
    }

    [Fact]
    public void PickupLootSkipsEmptiedBoxes()
    {
        var p = Start();
        // Clearing the model's boxes leaves only the two added here. The second box is moved 0.5
        // away after it has been created.
        Model.Game.instance.lootboxes.Clear();
        Box(p, LootBox.Type.Loot, new Item(Item.Type.Medkit));
        var far = Box(p, LootBox.Type.Loot, new Item(Item.Type.Medkit));
        far.position = p.position + 0.5f;
        // Three taps against two boxes of one medkit each end with 2 medkits and no exception
        // logged, so tapping at an emptied box does no harm.
        Do("click PickupLoot");
        Do("click PickupLoot");
        Do("click PickupLoot");
        Assert.Equal(2, Stock(p, Item.Type.Medkit).value);
        Assert.DoesNotContain(Engine.Logged, l => l.Contains("Exception"));
    }

    [Fact]
    public void WeaponsFillASlotMatchOrSwapAndBringBonusAmmoOnce()
    {
        var p = Start();
        // A plain LootBox, used only as the inventory that displaced items go to.
        var box = new LootBox();
        var ak = new Item(Item.Type.Weapon, W.Ak, 30);
        // The first weapon fills the empty slot 0 and is marked dropped. Bonus AK ammo may come
        // with it, between 0 and 45 rounds.
        p.PickupItem(ak, box.inventory);
        Assert.Same(ak, p.Weapons[0]);
        Assert.True(ak.dropped);
        var bonus = Stock(p, Item.Type.Ammo, W.Ak)?.value ?? 0;
        Assert.InRange(bonus, 0, 45);

        // A second AK takes no slot. Its 12 rounds are added to the AK ammo on top of the bonus,
        // and no further bonus is given.
        p.PickupItem(new Item(Item.Type.Weapon, W.Ak, 12, true), box.inventory);
        Assert.Equal(bonus + 12, Stock(p, Item.Type.Ammo, W.Ak).value);

        // The pistol fills slot 1. The sniper then takes its place, and the pistol goes to the box
        // with its 12 rounds.
        p.PickupItem(new Item(Item.Type.Weapon, W.Pistol, 12, true), box.inventory);
        Assert.Equal(W.Pistol, p.Weapons[1].weaponType);
        p.PickupItem(new Item(Item.Type.Weapon, W.Sniper, 5, true), box.inventory);
        Assert.Equal(W.Sniper, p.Weapons[1].weaponType);
        Assert.Contains(box.inventory.items, i => i.weaponType == W.Pistol && i.value == 12);

        // With both slots full, an automatic pickup from a chest leaves the shotgun in the chest
        // and keeps the AK in slot 0.
        var chest = new LootBox {type = LootBox.Type.Chest};
        p.AutoPickupItem(new Item(Item.Type.Weapon, W.Shotgun, 6, true), chest.inventory);
        Assert.Equal(W.Shotgun, chest.inventory.items.Single().weaponType);
        Assert.Equal(W.Ak, p.Weapons[0].weaponType);
    }

    [Fact]
    public void CarryLimitsSendTheOverflowBack()
    {
        var p = Start();
        // After 0.2 s the chest's contents have been taken without any command. Medkits stop at 3
        // with 1 sent back, AK ammo stops at 90 with 10 sent back, and one of the three weapons
        // stays in the chest.
        var box = Box(p, LootBox.Type.Chest, new Item(Item.Type.Medkit, W.Fist, 4), new Item(Item.Type.Ammo, W.Ak, 100),
            new Item(Item.Type.Weapon, W.Sniper, 5), new Item(Item.Type.Weapon, W.Pistol, 5), new Item(Item.Type.Weapon, W.Shotgun, 5));
        Engine.Run(0.2f);
        Assert.Equal(3, Stock(p, Item.Type.Medkit).value);
        Assert.Equal(90, Stock(p, Item.Type.Ammo, W.Ak).value);
        Assert.Equal(new[] {"Ammo 10", "Medkit 1", "Weapon 5"},
            box.inventory.items.Select(i => i.type + " " + i.value).OrderBy(s => s));
        // With items still in the chest, the LootPrompt text is shown.
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.name == "LootPrompt");

        // At the cap, a medkit picked up with no inventory to return it to leaves the count at 3.
        p.PickupItem(new Item(Item.Type.Medkit), null);
        Assert.Equal(3, Stock(p, Item.Type.Medkit).value);
    }
}
