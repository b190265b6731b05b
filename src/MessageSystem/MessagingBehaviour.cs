using UnityEngine;

namespace MessageSystem
{
    /// <summary>
    /// Receives messages through its [Subscribe] methods while enabled.
    /// </summary>
    public class MessagingBehaviour : MonoBehaviour
    {
        public virtual void OnEnable()
        {
            MessageManager.Bind(this, true);
        }

        public virtual void OnDisable()
        {
            MessageManager.Bind(this, false);
        }
    }
}
