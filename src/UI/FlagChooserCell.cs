using MessageSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// One flag option; a click sends the cell to FlagChooser.
    /// </summary>
    public class FlagChooserCell : MonoBehaviour, IPointerClickHandler
    {
        public Image view;
        public int idx;

        /// <summary>
        /// The chosen option is shown in full, the others dimmed.
        /// </summary>
        public void Setup(bool selected)
        {
            view.color = selected ? Color.white : new Color(1, 1, 1, 0.5f);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            MessageManager.Dispatch(this);
        }
    }
}
