/*
 * Relays Player.Event messages to an inspector UnityEvent, invoking OnEvent only when the message
 * equals WatchedEvent.
 */
using Controller;
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
    public class PlayerEventWatcher : MessageSystem.MessagingBehaviour
    {
        public Player.Event WatchedEvent;
        public UnityEvent OnEvent;

        [MessageSystem.Subscribe]
        public void OnPlayerEvent(Player.Event e)
        {
            if (e == WatchedEvent)
            {
                OnEvent.Invoke();
            }
        }
    }
}
