/*
 * One stack of items: a kind, a weapon type and an amount in value. The parameterless constructor
 * rolls random loot. Config lookups through Controller.Game.Instance supply the per-weapon and
 * per-type limits and the icons.
 */
using System;
using Controller;
using MessageSystem;
using UnityEngine;

namespace Model
{
    [Serializable]
    public class InventoryItem
    {
        public enum Type
        {
            Weapon,
            Ammo,
            Medkit,
        }

        public Type type;
        public Weapon.WeaponType weaponType;
        public int value;
        public bool dropped;
        
        public InventoryItem(Type type,Weapon.WeaponType weaponType = Weapon.WeaponType.Fist, int value = 1, bool dropped = false)
        {
            this.type = type;
            this.weaponType = weaponType;
            this.value = value;
            this.dropped = dropped;
        }

        public InventoryItem()
        {
            // A weapon starts with value equal to its config's loadedAmmoLimit, and WeaponConfig
            // reads the weaponType chosen on the line before, so that order matters. Ammo gets 10
            // to 40 for a weapon that uses ammo. A medkit is 1 and keeps the default weaponType.
            type = LocalUtils.RandomEnumValue<Type>();
            switch (type)
            {
                case Type.Weapon:
                    weaponType = LocalUtils.RandomElement(Weapon.weaponCanBeFound);
                    value = WeaponConfig().loadedAmmoLimit;
                    dropped = false;
                    break;
                case Type.Ammo:
                    value = LocalUtils.RandomInt(10, 40);
                    weaponType = LocalUtils.RandomElement(Weapon.weaponsWithAmmo);
                    break;
                case Type.Medkit:
                    value = 1;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// If value is too small, nothing changes and false comes back: value 3 with Spend(5)
        /// fails, while Spend(2) leaves 1 and dispatches the item.
        /// </summary>
        public bool Spend(int amount = 1)
        {
            if (value < amount)
            {
                return false;
            }
            value -= amount;
            MessageManager.Dispatch(this);
            return true;
        }

        public Controller.Game.WeaponConfig WeaponConfig()
        {
            return Controller.Game.Instance.GetWeaponConfig(weaponType);
        }

        public Sprite Icon()
        {
            switch (type)
            {
                case Type.Weapon:
                    return WeaponConfig().icon;
                case Type.Ammo:
                    return WeaponConfig().ammoIcon;
                case Type.Medkit:
                    return Controller.Game.Instance.MedKitIcon;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override string ToString()
        {
            return $"{type} {weaponType} {value} {dropped}";
        }

        /// <summary>
        /// Ammo is capped per weapon by storedAmmoLimit; every other kind is capped per item type.
        /// </summary>
        public int InventoryLimit()
        {
            if (type == Type.Ammo)
            {
                return WeaponConfig().storedAmmoLimit;
            }
            return Controller.Game.Instance.GetInventoryLimit(type).limit;
        }
    }
}
