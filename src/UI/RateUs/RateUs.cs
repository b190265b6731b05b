/*
 * Builds a rating prompt. RateUsAction components dispatch themselves as messages on pointer
 * input, and RateUsWindow reacts by setting a star rating, sending the rating or closing. Ratings
 * above 3 open the app's store page. Sending then shows a thank-you panel and destroys the window
 * after three seconds.
 */
using MessageSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UI.RateUs
{
    public class RateUsAction : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IBeginDragHandler, IDragHandler
    {
        public enum Type
        {
            SetRating,
            Rate,
            Close
        }
        public Type type;
        public int value;

        public bool ClickOnly;

        public void OnPointerClick(PointerEventData eventData)
        {
            MessageManager.Dispatch(this);
        }

        /// <summary>
        /// Unless ClickOnly is set, pressing or dragging across the element also dispatches, so
        /// sliding over the stars updates the rating as the pointer enters each one.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!ClickOnly)
            {
                MessageManager.Dispatch(this);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!ClickOnly && eventData.dragging)
            {
                MessageManager.Dispatch(this);
            }
        }

        /// <summary>
        /// Empty, but implementing the drag interfaces makes this object a drag target, so pointer
        /// drags are tracked.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            
        }

        public void OnDrag(PointerEventData eventData)
        {
            
        }
    }

    public class RateUsWindow : MessagingBehaviour
    {
        public GameObject RatePanel;
        public GameObject ThankYouPanel;
        public GameObject[] Stars;

        public int Rating = 5;

        [Subscribe]
        public void OnAction(RateUsAction a)
        {
            switch (a.type)
            {
                case RateUsAction.Type.SetRating:
                    Rating = a.value;
                    SetStarsByRating();
                    break;
                case RateUsAction.Type.Rate:
                    SendRate();
                    break;
                case RateUsAction.Type.Close:
                    Destroy(gameObject);
                    break;
                default:
                    break;
            }
        }

        private void SetStarsByRating()
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                // Lights the first Rating stars: Rating 3 with five stars activates stars 0 to 2.
                Stars[i].SetActive(i < Rating);
            }
        }

        private void SendRate()
        {
            RatePanel.SetActive(false);
            ThankYouPanel.SetActive(true);

            if (Rating > 3)
            {
                GoToRate();
            }
            
            Destroy(gameObject, 3f);
        }

        private void GoToRate()
        {
            // Builds a market: URI from this application's identifier.
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
    }
}
