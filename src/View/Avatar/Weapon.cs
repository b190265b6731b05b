/*
 * Moves one weapon view. Shoot fires the animator trigger and the sound, and SetDirection and
 * SetPoint turn the weapon around Z when Rotating is set. Once no input has come for
 * delayBeforeRestoreRotation seconds, Update eases it back to its rest rotation.
 */
using UnityEngine;
using Model;

namespace View.Avatar
{
    public class Weapon : MonoBehaviour
    {
        public bool Rotating;
        public Animator Animator;
        public AudioSource Sound;

        public float dumping = 0.1f;
        public float delayBeforeRestoreRotation = 0.2f;

        private float LastInput;
        public bool IsFlipped = false;

        public void Shoot()
        {
            LastInput = Time.time;
            Animator.SetTrigger("Shoot");
            if (Sound != null)
            {
                Sound.Play();
            }
        }

        public void SetDirection(Vector3 direction)
        {
            LastInput = Time.time;
            if (Rotating)
            {
                transform.rotation = Quaternion.Euler(0, 0, rotationToDirection(direction));
            }
        }

        public void SetPoint(Vector3 point)
        {
            LastInput = Time.time;
            if (Rotating)
            {
                transform.rotation = Quaternion.Euler(0, 0, rotationToPoint(point));
            }
        }

        public void Update()
        {
            if (Rotating && Time.time > LastInput + delayBeforeRestoreRotation &&
                transform.localRotation != Quaternion.identity)
            {
                // Each frame closes the fraction dumping of the remaining angle, which is a tenth
                // with the default value.
                transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.identity, dumping);
            }
        }

        float rotationToPoint(Vector3 point)
        {
            // The angle is measured from the parent's position in the XY plane.
            var dir = point - transform.parent.position;
            dir.z = 0;
            return rotationToDirection(dir);
        }

        float rotationToDirection(Vector3 dir)
        {
            float angle = Vector3.Angle(Vector3.right, dir);
            // Vector3.Angle is unsigned, so y supplies the sign; (-1,-1) gives -135, or 45 when
            // flipped.
            return (dir.y > 0 ? angle : -angle) + ((IsFlipped) ? 180: 0);
        }
    }
}
