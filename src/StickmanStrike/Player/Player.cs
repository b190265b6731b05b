/*
 * Base component for Bot and User, holding the weapon type, the team and the Stickman avatar.
 */
using UnityEngine;
using View.Avatar;

namespace StickmanStrike.Player
{
    public class Player : MonoBehaviour
    {
        public Model.Weapon.WeaponType WeaponType;
        public Team Team;
        public Stickman Character;
    }
}
