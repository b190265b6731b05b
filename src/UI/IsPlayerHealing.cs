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
            // A heal can start when a medkit is usable and no heal is underway; that selects
            // IfNotHealing.
            var canHeal = !c.isHealing && medkitItem != null;

            (canHeal ? IfNotHealing: IfHealing).Invoke();
        }
    }
}
