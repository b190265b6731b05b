/*
 * Pushes the user's flag sprite to OnChange when enabled, if a User exists, and again on each User
 * message; a null sprite skips the event.
 */
using UnityEngine;
using static LocalUtils;

namespace UI
{
    public class UserFlag : MessageSystem.MessagingBehaviour
    {
        public UnityEventSprite OnChange;

        void OnEnable()
        {
             base.OnEnable();
            if (User.Instance != null)
            {
                OnUserInfoChanged(User.Instance);
            }
        }

        [MessageSystem.Subscribe]
        public void OnUserInfoChanged(User user)
        {
            Sprite tex = user.Flag();
            if (tex != null)
            {
                OnChange.Invoke(tex);
            }
        }
    }
}
