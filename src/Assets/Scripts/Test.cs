/*
 * Exercises the message system: the Changed context-menu item dispatches this component through
 * MessageManager, and each Test that receives it prints that it saw the change.
 */
using MessageSystem;
using UnityEngine;

namespace Assets.Scripts
{
    public class Test : MessagingBehaviour
    {
        [Subscribe]
        public void OnTestChanged(Test obj)
        {
            print(name + " Knows that object " + obj.name + " is changed");
        }

        [ContextMenu("Changed")]
        public void Changed()
        {
            MessageManager.Dispatch(this);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            print("OnEnable");
        }
    }
}
