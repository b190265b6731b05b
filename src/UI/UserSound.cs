/*
 * Pushes the user's sound on/off flag to OnChange when enabled, if a User exists, and again on
 * each User message.
 */
using static LocalUtils;

namespace UI
{
    public class UserSound : MessageSystem.MessagingBehaviour
    {
        public UnityEventBool OnChange;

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
            OnChange.Invoke(user.Sound);
        }
    }
}
