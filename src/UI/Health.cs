/*
 * Updates a health bar, HP text and medkit count from player Character messages, and offers Heal
 * for a button to call.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace UI {
    public class Health : MessageSystem.MessagingBehaviour {
        public Image Bar;

        public Text HP;

        public Text MedkitCount;

        [MessageSystem.Subscribe]
        public void OnCharacterChanged(Character character) {
            if (!character.isPlayer)
                return;

            Model.InventoryItem item = character.inventory.items.Find((Model.InventoryItem i) => {
                return i.type == Model.InventoryItem.Type.Medkit;
            });
            // Find returns null when no medkit entry exists, so the count shows zero.
            int medkitValue = item != null ? item.value : 0;

            if (Bar) {
                // hp is scaled against 100, so hp 45 fills 0.45 of the bar.
                Bar.fillAmount = (float)character.hp / 100.0F;
            }

            if (HP) {
                HP.text = character.hp.ToString();
            }

            if (MedkitCount) {
                MedkitCount.text = string.Format("{0}/{1}",
                                                 medkitValue,
                                                 Controller.Game.Instance.GetInventoryLimit(Model.InventoryItem.Type.Medkit).limit);
            }
        }

        public void Heal() {
            print("Heal");
            Character player = Controller.Game.Instance.Player();
            // Healing is skipped when there is no player or hp is already 100 or more.
            if (player != null && player.hp < 100) {
                player.Heal();
            }
        }
    }
}
