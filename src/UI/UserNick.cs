/*
 * Pushes the user's nickname to OnChange when enabled, if a User exists, and again on each User
 * message.
 */
using static LocalUtils;

namespace UI
{
    public class UserNick : MessageSystem.MessagingBehaviour
    {
        public UnityEventString OnChange;
        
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
            OnChange.Invoke(user.Nickname);
        }
    }
}
