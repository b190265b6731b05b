/*
 * Binds one weapon variant to the rig. When enabled, also in the editor, it deactivates its
 * sibling mappers so it alone stays active, then points the rig's head and hand solvers at its own
 * targets.
 */
using System.Linq;
using UnityEngine;

namespace View.Avatar
{
    [ExecuteInEditMode]
    public class WeaponMapper : MonoBehaviour
    {
    	public Model.Weapon.WeaponType type;
        public Transform HeadTarget;
        public Transform LeftHandTarget;
        public Transform RightHandTarget;

        [ContextMenu("Setup")]
        public void Setup()
        {
            // The rig is looked up under the grandparent; without one, nothing is rewired.
            var rig = transform.parent.parent.GetComponentInChildren<RigMap>();
            if (!rig)
            {
                return;
            }

            rig.TargetSolverHead.target = this.HeadTarget;
            rig.TargetSolverHandLeft.target = this.LeftHandTarget;
            rig.TargetSolverHandRight.target = this.RightHandTarget;
        }

        void OnEnable()
        {
        	var others = transform.parent.GetComponentsInChildren<WeaponMapper>().Where(wm => wm != this);
        	foreach (var wm in others)
        	{
        		wm.gameObject.SetActive(false);
        	}

            Setup();
        }
    }
}
