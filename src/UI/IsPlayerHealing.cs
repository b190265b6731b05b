using MessageSystem;
using Model;
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
    public class IsPlayerHealing : MessagingBehaviour
    {
        public UnityEvent IfHealing, IfNotHealing;

        [Subscribe]
        public void OnPlayerChange(Character c)
        {
            // Only the player's character drives these events.
            if (!c.isPlayer)
                return;
            var medkitItem = c.inventory.items.Find(i => i.type == Model.InventoryItem.Type.Medkit && i.value > 0);
            // isHealing is true when a medkit is usable and healing is not underway, and it
            // selects IfNotHealing.
            var isHealing = !c.isHealing && medkitItem != null;

            (isHealing ? IfNotHealing: IfHealing).Invoke();
        }
    }
}
