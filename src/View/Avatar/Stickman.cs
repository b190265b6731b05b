/*
 * Activates the first WeaponMapper under WeaponsOrigin, inactive ones included, whose type equals
 * weaponedBy; enabling that mapper turns off its siblings and rewires the rig.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Animations;
using Model;

namespace View.Avatar
{
    public class Stickman : MonoBehaviour
    {
        public Model.Weapon.WeaponType weaponedBy;
        public Transform WeaponsOrigin;

        public void Setup()
        {
            WeaponMapper w = WeaponsOrigin.GetComponentsInChildren<WeaponMapper>(true).
                ToList().Find(w1 => w1.type == weaponedBy);

            // With no match, whatever weapon is active stays active.
            if (w)
            {
                w.gameObject.SetActive(true);
            }
        }   

        public void HitAttack()
        {
        }        
    }
}
