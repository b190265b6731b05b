/*
 * Container placed by sector, location and position that holds an Inventory. It re-dispatches its
 * own inventory's change messages as messages about itself.
 */
using System;
using Controller;
using MessageSystem;

namespace Model
{
    [Serializable]
    public class LootBox : MessagingClass, IInventoryOwner
    {
        public Inventory inventory;
        public int sector;
        public int location;
        public float position;

        public enum Type
        {
            Loot,
            Chest,
            Corpse,
        }

        public Type type;

        public LootBox(Inventory inventory = null)
        {
            // The owner is set to this box even for an inventory passed in, so PutItem sees a
            // non-character owner and applies no cap.
            this.inventory = inventory ?? new Inventory(this);
            this.inventory.owner = this;
        }

        public override string ToString()
        {
            return $"{type}";
        }

        public int Sector()
        {
            return sector;
        }
        public int Location()
        {
            return location;
        }
        public float Position()
        {
            return position;
        }

        public bool IsCharacter()
        {
            return false;
        }
        [Subscribe]
        public void OnInventoryChanged(Inventory inventory)
        {
            // The handler receives any dispatched Inventory, so it reacts only to the one this box
            // holds.
            if (inventory == this.inventory)
            {
                MessageManager.Dispatch(this);
            }
        }
    }
}
