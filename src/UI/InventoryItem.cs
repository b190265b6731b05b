/*
 * One slot that shows an inventory item's icon and count; clicking it asks the linked lootbox to
 * take the item at this slot's index.
 */
using Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using View;

namespace UI {
    public class InventoryItem : MonoBehaviour, IPointerClickHandler {
        public Image icon;

        public Text text;

        public int index;

        public View.Lootbox lootbox;

        public void SetItem(Model.InventoryItem item) {
            icon.sprite = item.Icon();
            // Weapons show no count; others show e.g. "X 3".
            if (item.type == Model.InventoryItem.Type.Weapon) {
                text.text = string.Empty;
            }
            else {
                text.text = "X " + item.value;
            }
        }

        public void OnPointerClick(PointerEventData eventData) {
            // Clicks do nothing unless a lootbox is assigned, and index is passed unchanged to
            // Take.
            if (lootbox) {
                lootbox.Take(index);
            }
        }
    }
}
