/*
 * Tracks a pointer held on a UI area as a world-space position. It dispatches itself through
 * MessageManager on press, drag and release, and on every frame while pressed, so listeners can
 * read Active and position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI {
    public class FireField : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
        public bool Active = false;

        public Vector3 position = Vector3.zero;

        public void OnPointerDown(PointerEventData eventData) {
            Active = true;
            position = toWorld(eventData.position);
            Changed();
        }

        public void OnPointerUp(PointerEventData eventData) {
            Active = false;
            Changed();
        }

        public void OnDrag(PointerEventData eventData) {
            position = toWorld(eventData.position);
            Changed();
        }

        /// <summary>
        /// Re-dispatches each frame while the pointer is held, so a press that doesn't move keeps
        /// reporting.
        /// </summary>
        private void Update() {
            if (Active) {
                Changed();
            }
        }

        private Vector3 toWorld(Vector2 p) {
            return Camera.main.ScreenToWorldPoint(p);
        }

        private void Changed() {
            MessageSystem.MessageManager.Dispatch(this);
        }
    }
}
