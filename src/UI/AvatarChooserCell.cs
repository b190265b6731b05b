using MessageSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// One avatar option; a click sends the cell to AvatarsChooser.
    /// </summary>
    public class AvatarChooserCell : MonoBehaviour, IPointerClickHandler
    {
        public Image avatarView;
        public int idx;

        /// <summary>
        /// The chosen option is shown in full, the others dimmed.
        /// </summary>
        public void Setup(bool selected)
        {
            avatarView.color = selected ? Color.white : new Color(1, 1, 1, 0.5f);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            MessageManager.Dispatch(this);
        }
    }
}
