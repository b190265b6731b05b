/*
 * Dispatches itself as a message so that subscribers can read its action type. Continuous buttons
 * dispatch on press and again every frame while held; other buttons dispatch once per click.
 */
using Controller;
using MessageSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    public class CharacterActionButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public Player.ActionType type;
        public bool isContinious;

        private bool isActive;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (isContinious)
            {
                isActive = true;
                MessageManager.Dispatch(this);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Release clears the flag in either mode, which ends the per-frame dispatches.
            isActive = false;
        }

        public void Update()
        {
            if (isContinious && isActive)
            {
                MessageManager.Dispatch(this);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isContinious)
            {
                MessageManager.Dispatch(this);
            }
        }
    }
}
