/*
 * Renders one weapon slot, chosen by idx, from each player Character message: its icon, ammo
 * counter, slot label and active or inactive events. When handleClicks is on, clicking the slot
 * switches to it if it is not active, or reloads it if it is.
 */
using Controller;
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MessageSystem;

namespace UI
{
    public class PlayerWeapon : MessagingBehaviour, IPointerClickHandler
    {
        public Image sprite;
        public Text text;
        public Text slotName;
        public bool handleClicks = true;

        public int idx;

        public UnityEvent OnSlotActive;
        public UnityEvent OnSlotDisable;

        [Subscribe]
        public void OnPlayerChange(Character player)
        {
            // Messages about non-player characters are ignored.
            if (!player.isPlayer) return;

            var weapon = player.Weapons[idx].WeaponConfig();

            if (sprite != null)
            {
                sprite.sprite = weapon.icon;
            }

            if (text != null)
            {
                if (weapon.hasAmmo)
                {
                    text.gameObject.SetActive(true);
                    // Slot idx's own rounds, not the active slot's.
                    var ammo = player.inventory.items.Find(i => i.type == Model.InventoryItem.Type.Ammo && i.weaponType == player.Weapons[idx].weaponType);
                    // Shows loaded rounds over reserve, for example "7 / 30", with a reserve of 0
                    // when the inventory has no matching ammo item.
                    text.text = string.Format("{0} / {1}", player.Weapons[idx].value, ammo != null ? ammo.value : 0);
                }
                else
                {
                    text.gameObject.SetActive(false);
                }
            }

            if (slotName != null)
            {
                // Names the player's active slot rather than this slot's idx, so every slot shows
                // the same label.
                slotName.text = player.ActiveWeaponSlot > 0 ? @"Second slot" : @"First slot";
            }

            // Exactly one of the two events fires per message.
            if (player.ActiveWeaponSlot == this.idx)
            {
                OnSlotActive.Invoke();
            }
            else
            {
                OnSlotDisable.Invoke();
            }


        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!handleClicks) return;
            var player = Controller.Game.Instance.Player();

            if (player.ActiveWeaponSlot != this.idx)
            {
                player.ChangeActiveWeaponSlot();
            }
            else
            {
                player.Reload();
            }
        }
    }
}
