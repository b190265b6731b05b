/*
 * Forwards UI requests to toggle sound or set the name to the current User, and does nothing when
 * there is no User.
 */
using UnityEngine;

namespace UI
{
    public class UserActions : MonoBehaviour
    {
        public void ToggleSound()
        {
            if (User.Instance != null)
            {
                User.Instance.ToggleSound();
            }
        }   

        public void SetName(string name)
        {
            if (User.Instance != null)
            {
                User.Instance.SetName(name);
            }
        }
    }
}
