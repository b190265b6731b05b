/*
 * Models one combatant, player or bot: health, place in a sector and room, two weapon slots, an
 * inventory and timed actions. Healing, reloading and jumping run as coroutines started on the
 * Game controller instance; each keeps its Coroutine handle and a flag, so a second start is
 * refused or a running one can be stopped. Every state change ends in Changed, which dispatches
 * the character itself through MessageManager. Combat flows from Shoot, which dispatches a
 * Shooting message, to ReceiveDamage and Suffer on the target, which on death notify Game, log the
 * kill and leave a chest.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Controller;
using View;
using MessageSystem;

namespace Model {
    [Serializable]
    public class Character : IInventoryOwner {
        public enum Pose { Stand, Kneeled, Lay, Jump };

        public bool isPlayer;
        public string name;
        public int hp = 100;

        public Inventory inventory;

        public int sector;
        public int location;

        public float position;
        public float positionOutOfRoom;

        /// <summary>
        /// Two slots that start as fists; a Fist slot counts as empty for pickups and is left out
        /// of the death chest. A weapon item's value holds its loaded rounds, while stored rounds
        /// live in separate Ammo items in the inventory.
        /// </summary>
        public List<InventoryItem> Weapons = new List<InventoryItem> {
            new InventoryItem(InventoryItem.Type.Weapon, Weapon.WeaponType.Fist),
            new InventoryItem(InventoryItem.Type.Weapon, Weapon.WeaponType.Fist)
        };

        public int[] WeaponLoadedAmmo = new int[2];

        public Vector2 direction;

        public int ActiveWeaponSlot;

        public bool isHealing = false;
        public bool isJumping = false;
        public bool isReloading = false;

        /// <summary>
        /// Set by ChangeSector; isInvulnarable measures the three-second protection window from it.
        /// </summary>
        public float sectorChangeTime = 0.0f;
        public float lastDamageTime = 0.0f;

        public LocationChange.Direction CameFrom;

        public int killed = 0;

        /// <summary>
        /// Both the fire-rate gate in Shoot and the one-second window in which movement keeps the
        /// current facing read it; ChangeActiveWeaponSlot resets it to 0 so the new weapon can fire
        /// at once.
        /// </summary>
        private float LastShoot = 0;

        private Coroutine HealAction;
        private Coroutine ReloadAction;
        private Coroutine JumpAction;

        public float birthTime = 0;
        public float deathTime = 0;

        public int place = 0;
        public string killedBy;

        /// <summary>
        /// Creates the inventory owned by this character and stamps the spawn time.
        /// </summary>
        public Character(Controller.Game ctx) {
            inventory = new Inventory(this);

            birthTime = Time.time;
        }

        /// <summary>
        /// Leaves inventory null and birthTime at 0; any method that reads inventory.items needs an
        /// inventory assigned first.
        /// </summary>
        public Character() {
        }

        public int Sector() {
            return sector;
        }

        public int Location() {
            return location;
        }

        public float Position() {
            return position;
        }

        public bool IsCharacter() {
            return true;
        }

        /// <summary>
        /// Example: after a sector change at t=10, the character is invulnerable while t is below
        /// 13, and Suffer ignores damage then.
        /// </summary>
        public bool isInvulnarable() {
            return (Time.time - sectorChangeTime) < 3.0f;
        }

        /// <summary>
        /// Safe needs both conditions: no other living character in the same sector and room, and
        /// this sector found on the map with state Open. A sector id that isn't on the map counts
        /// as unsafe.
        /// </summary>
        public bool IsSafe() {
            var hasEnemies = Game.instance.CharactersAlive.Exists(p => p != this &&  p.sector == sector && p.location == location);

            if (hasEnemies) {
                return false;
            }

            var currentSector = Game.instance.Map.Sectors.Find(s => s.id == this.sector);
            var isGateOpen = currentSector != null && currentSector.state == Model.Sector.State.Open;

            return isGateOpen;
        }

        /// <summary>
        /// Only checks that a medkit stack has charges; the medkit is looked up again and spent in
        /// HealFlow after the wait, so an interrupted heal costs nothing.
        /// </summary>
        public void Heal() {
            var medkits = inventory.items.Find(i => i.type == InventoryItem.Type.Medkit);

            if (medkits == null || medkits.value <= 0 || isHealing) {
                return;
            }

            HealAction = Controller.Game.Instance.StartCoroutine(HealFlow());

            Changed();
        }

        /// <summary>
        /// A non-null handle means a jump is still running; JumpFlow clears it after one second.
        /// </summary>
        public void Jump() {
            if (JumpAction != null) {
                return;
            }

            JumpAction = Controller.Game.Instance.StartCoroutine(JumpFlow());
        }

        /// <summary>
        /// Any running reload is cancelled first, so calling this again restarts the timer.
        /// Example: limit 30 with 12 loaded gives 18 to add; with only 10 stored, 10 are loaded. No
        /// coroutine starts when the magazine is full or no stored ammo exists.
        /// </summary>
        public void Reload() {
            InterruptReload();

            var weapon = Weapons[ActiveWeaponSlot];
            var config = weapon.WeaponConfig();

            if (!config.hasAmmo) {
                return;
            }

            var ammo = inventory.items.Find(i => i.type == InventoryItem.Type.Ammo && i.weaponType == weapon.weaponType);

            var valueToAdd = config.loadedAmmoLimit - weapon.value;

            if (valueToAdd > 0 && ammo != null && ammo.value > 0) {
                if (valueToAdd > ammo.value) {
                    valueToAdd = ammo.value;
                }

                ReloadAction = Controller.Game.Instance.StartCoroutine(ReloadFlow(config, weapon, ammo, valueToAdd));
            }
        }

        /// <summary>
        /// Rounds move only after the delay, so a reload stopped early moves nothing; the final
        /// InterruptReload clears the flag and handle and notifies listeners.
        /// </summary>
        public IEnumerator ReloadFlow(Controller.Game.WeaponConfig config, InventoryItem weapon, InventoryItem ammo, int valueToAdd) {
            isReloading = true;

            Changed();

            yield return new WaitForSeconds(config.reloadDelay);
            weapon.value += valueToAdd;
            ammo.value -= valueToAdd;
            InterruptReload();
        }

        /// <summary>
        /// Movement and death both call this, so moving cancels a heal before any medkit is spent.
        /// </summary>
        public void InterruptHealing() {
            if (HealAction != null) {
                Controller.Game.Instance.StopCoroutine(HealAction);
                isHealing = false;
                HealAction = null;
                Changed();
            }
        }

        public void InterruptReload() {
            if (ReloadAction != null) {
                Controller.Game.Instance.StopCoroutine(ReloadAction);
                isReloading = false;
                ReloadAction = null;
                Changed();
            }
        }

        /// <summary>
        /// After five seconds one medkit charge is spent and hp rises by 30, capped at 100: at 85
        /// hp the result is 100. If no charge can be spent, only the flags are reset.
        /// </summary>
        public IEnumerator HealFlow() {
            if (isHealing) {
                yield break;
            }

            isHealing = true;

            yield return new WaitForSeconds(5.0f);

            var medkits = inventory.items.Find(i => i.type == InventoryItem.Type.Medkit);

            if (medkits != null && medkits.Spend()) {
                hp = Math.Min(100, hp + 30);
            }

            isHealing = false;
            HealAction = null;
            Changed();
        }

        public IEnumerator JumpFlow() {
            isJumping = true;

            Changed();

            yield return new WaitForSeconds(1.0f);

            isJumping = false;
            JumpAction = null;
            Changed();
        }

        /// <summary>
        /// Returns the weapon that is effectively in use: a dead character counts as Fist, and an
        /// ammo weapon with an empty magazine counts as Fist unless stored ammo for it exists. With
        /// regardAmmo false the slot's type comes back unchanged. WeaponConfig, WeaponDistance,
        /// MovementStep, Shoot and the damage a shooter deals all go through this.
        /// </summary>
        public Weapon.WeaponType WeaponType(bool regardAmmo = true) {
            if (!IsAlive()) {
                return Weapon.WeaponType.Fist;
            }

            var activeWeapon = Weapons[ActiveWeaponSlot];

            if (!regardAmmo) {
                return activeWeapon.weaponType;
            }

            var activeConfig = activeWeapon.WeaponConfig();

            if (activeConfig.hasAmmo && activeWeapon.value <= 0) {
                var ammo = inventory.items.Find(i => i.type == InventoryItem.Type.Ammo && i.weaponType == activeWeapon.weaponType);

                return ammo != null && ammo.value > 0 ? activeWeapon.weaponType : Weapon.WeaponType.Fist;
            }

            return activeWeapon.weaponType;
        }

        public Controller.Game.WeaponConfig WeaponConfig() {
            return Controller.Game.Instance.GetWeaponConfig(WeaponType());
        }

        public float WeaponDistance() {
            return Controller.Game.Instance.GetWeaponConfig(WeaponType()).Distance;
        }

        public int WeaponAmmoLoaded() {
            return Weapons[ActiveWeaponSlot].value;
        }

        /// <summary>
        /// Looks up the stored stack matching the active slot's type; with no stack the result is
        /// 0.
        /// </summary>
        public int WeaponAmmoStored() {
            var ammo = inventory.items.Find(i => i.type == InventoryItem.Type.Ammo && i.weaponType == Weapons[ActiveWeaponSlot].weaponType);

            return ammo != null ? ammo.value : 0;
        }

        public bool IsAlive() {
            return hp > 0;
        }

        public void PickupNearestLoot() {
            var boxes = Game.instance.lootboxes.Where(l => l.type == LootBox.Type.Loot && l.sector == sector && l.inventory.items.Count > 0);
            // Only default loot boxes in the same sector are considered, in any room, nearest by
            // position, that still hold something. Only the first item is taken out of the box.
            var lootbox = boxes.OrderBy(l => Mathf.Abs(l.position - position)).FirstOrDefault();

            if (lootbox != null) {
                PickupItem(lootbox.inventory.GetItem(0), lootbox.inventory);
            }
        }

        /// <summary>
        /// A weapon is left behind, put back into otherInventory if one is given, only when every
        /// slot holds a non-fist weapon of another type; a free fist slot or a matching type sends
        /// it on to PickupItem.
        /// </summary>
        public void AutoPickupItem(InventoryItem item, Inventory otherInventory = null) {
            if (item.type == InventoryItem.Type.Weapon) {
                var isUsedInSlots = Weapons.All(s => s.weaponType != Weapon.WeaponType.Fist && s.weaponType != item.weaponType);

                if (isUsedInSlots) {
                    otherInventory?.PutItem(item);
                    return;
                }
            }

            PickupItem(item, otherInventory);
        }

        /// <summary>
        /// For a weapon, the target slot is the one already holding that type, else the first fist
        /// slot, else the current active slot. A different non-fist weapon in that slot is dropped
        /// into otherInventory and replaced; if the same type is already there, the new item's
        /// loaded rounds become stored ammo instead. Other items simply go into the inventory.
        /// </summary>
        public void PickupItem(InventoryItem item, Inventory otherInventory = null) {
            if (item.type == InventoryItem.Type.Weapon) {
                var cfg = item.WeaponConfig();

                if (Weapons.Exists(w => w.weaponType == item.weaponType)) {
                    ActiveWeaponSlot = Weapons.FindIndex(w => w.weaponType == item.weaponType);
                } else if (Weapons.Exists(w => w.weaponType == Weapon.WeaponType.Fist)) {
                    ActiveWeaponSlot = Weapons.FindIndex(w => w.weaponType == Weapon.WeaponType.Fist);                    
                }

                if (Weapons[ActiveWeaponSlot].weaponType != item.weaponType && Weapons[ActiveWeaponSlot].weaponType != Weapon.WeaponType.Fist) {
                    inventory.DropItem(Weapons[ActiveWeaponSlot], otherInventory);
                }

                if (Weapons[ActiveWeaponSlot].weaponType != item.weaponType) {
                    Weapons[ActiveWeaponSlot] = item;
                } else {
                    if (cfg.hasAmmo && item.value > 0) {
                        inventory.PutItem(new InventoryItem(InventoryItem.Type.Ammo, item.weaponType, item.value), otherInventory);
                    }
                }

                // The first pickup of an ammo weapon grants random stored ammo; marking the item
                // dropped stops the bonus from being granted again when it is dropped and picked
                // up later.
                if (!item.dropped && cfg.hasAmmo) {
                    // Integer division: a storedAmmoLimit of 90 gives an upper bound of 45, within
                    // RandomInt's own bound rules.
                    var ammo = LocalUtils.RandomInt(0, cfg.storedAmmoLimit / 2);

                    if (ammo > 0) {
                        inventory.PutItem(new InventoryItem(InventoryItem.Type.Ammo, item.weaponType, ammo), otherInventory);
                    }

                    item.dropped = true;
                }
            } else {
                inventory.PutItem(item, otherInventory);
            }

            Changed();
        }

        public void Init() {

        }

        /// <summary>
        /// Speed is the base speed times the effective weapon's multiplier, then scaled by place
        /// and by who moves. Example: multiplier 1, a bot outside rooms in sector 2: 1 × 5/8 × 0.6
        /// = 0.375 of base speed.
        /// </summary>
        public float MovementStep() {
            var step = Controller.Game.Instance.baseCharacterSpeed * Controller.Game.Instance.GetWeaponConfig(WeaponType()).characterSpeedMultiplier;

            // Outside rooms, every sector except those listed moves at 5/8 speed.
            if (location == 0 && sector != 0 && sector != 3 && sector != 12 && sector != 15) {
                step = step / 8.0f * 5.0f;
            }

            // локации на вагонах - во время движения игрок ускоряется
            if (location > 0) {
                step *= 5.0f;
            }

            // Bots move at 60% of the player's speed in the same situation.
            if (!isPlayer) {
                step *= 0.6f;
            }

            return step;
        }

        /// <summary>
        /// The position is clamped to the 0..1 span of the sector. Facing turns left only when no
        /// shot was fired in the last second, so strafing keeps the aim; otherwise listeners are
        /// still notified of the move.
        /// </summary>
        public void MoveLeft() {
            InterruptHealing();

            position -= MovementStep() * Time.deltaTime;
            position = Math.Max(position, 0.0f);

            if (Time.time - LastShoot > 1.0f) {
                SetDirection(Vector3.left);
            } else {
                Changed();
            }
        }

        /// <summary>
        /// With two slots this toggles 0 and 1; a running reload is dropped because it belongs to
        /// the old slot.
        /// </summary>
        public void ChangeActiveWeaponSlot() {
            ActiveWeaponSlot = (ActiveWeaponSlot + 1) % Weapons.Count;
            LastShoot = 0;
            InterruptReload();
            Changed();
        }

        public void MoveRight() {
            InterruptHealing();

            position += MovementStep() * Time.deltaTime;
            position = Math.Min(position, 1.0f);

            if (Time.time - LastShoot > 1.0f) {
                SetDirection(Vector3.right);
            } else {
                Changed();
            }
        }

        public void SetDirection(Vector3 dir) {
            direction = dir;
            Changed();
        }

        /// <summary>
        /// The room is left as it is; the new sector starts the invulnerability window and the
        /// character faces right.
        /// </summary>
        public void ChangeSector(int sector, float position = 0.5f) {
            this.sector = sector;
            this.position = position;

            sectorChangeTime = Time.time;

            Game.instance.MoveContent(this);
            SetDirection(Vector3.right);
        }

        /// <summary>
        /// Entering a room stores the outside position, and going back to room 0 restores it, so
        /// the character reappears where it entered.
        /// </summary>
        public void ChangeRoom(int roomId) {
            location = roomId;

            if (roomId == 0) {
                position = positionOutOfRoom;
            } else {
                this.positionOutOfRoom = position;
            }

            Game.instance.MoveContent(this);
            SetDirection(Vector3.right);
        }

        /// <summary>
        /// The shot uses the effective weapon from WeaponType. Only players are blocked by an empty
        /// magazine and spend rounds; bots fire without using ammo.
        /// </summary>
        public void Shoot(Vector3 point, Vector3 dir) {
            var currentWeaponType = WeaponType();
            var config = Controller.Game.Instance.GetWeaponConfig(currentWeaponType);
            var delay = config.shootDelay;

            // Example: shootDelay 0.5 with the last shot at t=10.0; a call at t=10.3 is ignored,
            // and one at t=10.6 fires.
            if (LastShoot + delay > Time.time) {
                return;
            }

            var firedWeapon = Weapons.Find(w => w.weaponType == currentWeaponType);

            if (isPlayer && config.hasAmmo && firedWeapon.value < 1) {
                return;
            }

            InterruptReload();

            LastShoot = Time.time;

            var shoot = new Shooting(this, point, dir);

            MessageManager.Dispatch<Shooting>(shoot);

            if (isPlayer && config.hasAmmo) {
                firedWeapon.Spend();
                Changed();
            }

            var weaponConfig = Controller.Game.Instance.GetWeaponConfig(Weapons[ActiveWeaponSlot].weaponType);
            var weaponCurrent = Weapons[ActiveWeaponSlot];

            // After a player's shot empties the active magazine, stored ammo starts a reload;
            // without stored ammo, the next slot is chosen if it needs no ammo or still has loaded
            // rounds.
            if (isPlayer && weaponConfig.hasAmmo && weaponCurrent.value <= 0) {
                var ammo = inventory.items.Find(i => i.type == InventoryItem.Type.Ammo && i.weaponType == weaponCurrent.weaponType);

                if (ammo != null && ammo.value > 0) {
                    Reload();
                } else {
                    var nextConfig = Controller.Game.Instance.GetWeaponConfig(Weapons[(ActiveWeaponSlot + 1) % Weapons.Count].weaponType);

                    if (!nextConfig.hasAmmo) {
                        ChangeActiveWeaponSlot();
                    } else {
                        var nextWeapon = Weapons[(ActiveWeaponSlot + 1) % Weapons.Count];

                        if (nextWeapon.value > 0) {
                            ChangeActiveWeaponSlot();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only for the hit that kills; an already dead character takes no further
        /// damage, so a death cannot be handled twice. The default damager name is used when no
        /// shooter is given.
        /// </summary>
        public bool Suffer(int damage, string damager = "zone") {
            if (isInvulnarable()) {
                return false;
            }

            if (hp < 1) {
                return false;
            }

            hp -= damage;
            lastDamageTime = Time.time;

            if (hp <= 0) {
                // A heal or reload under way would spend what now goes into the chest.
                InterruptHealing();
                InterruptReload();
                deathTime = Time.time;
                killedBy = damager;
                // The finishing place is read from the alive count before Game.OnCharacterDie
                // runs.
                place = Game.instance.CharactersAlive.Count;

                Game.instance.OnCharacterDie(this);

                MessageManager.Dispatch<UI.LogEvent>(new UI.LogEvent { killer = damager, victim = name });

                CreateChest();

                Changed();

                return true;
            }

            Changed();

            return false;
        }

        /// <summary>
        /// Slot weapons that aren't fists join the character's own inventory, and that whole
        /// inventory becomes a Chest loot box at the place of death. Nothing is created when the
        /// inventory is empty, and the box is staged only when a Location view exists.
        /// </summary>
        public void CreateChest() {
            foreach (var item in Weapons) {
                if (item.weaponType != Weapon.WeaponType.Fist) {
                    inventory.PutItem(item);
                }
            }

            if (inventory.items.Count < 1) {
                return;
            }

            var lootbox = new LootBox(inventory);

            lootbox.sector = sector;
            lootbox.location = location;
            lootbox.position = position;
            lootbox.type = LootBox.Type.Chest;

            if (View.Location.Instance != null) {
                View.Location.Instance.StageLootBox(lootbox);
            }
        }

        /// <summary>
        /// Blood is spawned at the hit point even when Suffer then ignores the hit. Damage comes
        /// from the shooter's effective weapon; a headshot multiplies it and truncates, so 25 with
        /// a multiplier of 1.5 gives 37. The shooter is credited only when this hit kills.
        /// </summary>
        public void ReceiveDamage(Character shooter, Vector3 position, bool headshoot = false) {
            if (hp < 1) {
                return;
            }

            GameObject.Instantiate(Controller.Game.Instance.blood, position, Quaternion.identity);

            var damage = shooter.WeaponConfig().Damage();

            if (headshoot) {
                damage = (int) (damage * shooter.WeaponConfig().critMultiplier);
            }

            var death = Suffer(damage, shooter.name);

            if (!death) {
                return;
            }

            shooter.OnKill();

            Changed();
            shooter.Changed();
        }

        /// <summary>
        /// Achievement events follow the type in the active slot, not the effective weapon; kills
        /// with other types raise only the general kill event.
        /// </summary>
        public void OnKill() {
            killed += 1;
            if (isPlayer) {
                MessageManager.Dispatch<AchievementsManager.TrackedEvent>(AchievementsManager.TrackedEvent.Kill);

                var weapon = Weapons[ActiveWeaponSlot];
                
                switch (weapon.weaponType) {
                    case Weapon.WeaponType.Pistol:
                        MessageManager.Dispatch<AchievementsManager.TrackedEvent>(AchievementsManager.TrackedEvent.KillGun);

                        break;
                    case Weapon.WeaponType.Ak:
                        MessageManager.Dispatch<AchievementsManager.TrackedEvent>(AchievementsManager.TrackedEvent.KillRifle);

                        break;
                    case Weapon.WeaponType.Shotgun:
                        MessageManager.Dispatch<AchievementsManager.TrackedEvent>(AchievementsManager.TrackedEvent.KillShotgun);

                        break;
                }
            }
        }

        /// <summary>
        /// Dispatches the character itself as the message, so listeners read the current state
        /// straight from it.
        /// </summary>
        public void Changed() {
            MessageManager.Dispatch<Character>(this);
        }
    }
}
