namespace Model
{
    public static class Weapon
    {
        public enum WeaponType
        {
            Fist,
            Pistol,
            Ak,
            Shotgun,
            Sniper,
        }

        /// <summary>
        /// The weapons a loot box can hold.
        /// </summary>
        public static readonly WeaponType[] weaponCanBeFound = { WeaponType.Pistol, WeaponType.Ak, WeaponType.Shotgun, WeaponType.Sniper };

        public static readonly WeaponType[] weaponsWithAmmo = { WeaponType.Pistol, WeaponType.Ak, WeaponType.Shotgun, WeaponType.Sniper };

        /// <summary>
        /// Ranged weapons aim with a cross-hair; the fist is melee.
        /// </summary>
        public static readonly WeaponType[] weaponWithCross = { WeaponType.Pistol, WeaponType.Ak, WeaponType.Shotgun, WeaponType.Sniper };
    }
}
