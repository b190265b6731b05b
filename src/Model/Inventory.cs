/*
 * Holds item stacks for one owner. PutItem merges an item into the stack with the same type and
 * weapon type, and caps it for character owners by pushing the overflow into another inventory.
 * Every change dispatches the inventory as a message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Controller;
using MessageSystem;

namespace Model
{
    [Serializable]
    public class Inventory
    {
        public IInventoryOwner owner;
        public List<InventoryItem> items = new List<InventoryItem>();

        public Inventory(IInventoryOwner _owner)
        {
            owner = _owner;
        }

        public Inventory()
        {
        }

        public void PutItem(InventoryItem item, Inventory otherInventory = null)
        {
            var i = items.Find(o => o.type == item.type && o.weaponType == item.weaponType);
            if (i == null)
            {
                i = new InventoryItem(item.type, item.weaponType, 0, true);
                items.Add(i);
            }

            i.value += item.value;
            if (owner.IsCharacter())
            {
                // With a limit of 30, a stack of 25 and an incoming 10, the stack becomes 35 and
                // overweight is 5. The stack is clamped to 30, and the caller's item is cut to 5
                // and passed on.
                var limit = item.InventoryLimit();
                var overweight = i.value - limit;
                if (overweight > 0)
                {
                    i.value = limit;
                    item.value = overweight;
                    DropItem(item, otherInventory);
                }
            }

            Changed();
        }

        public InventoryItem GetItem(int index)
        {
            if (items.Count <= index || index < 0)
            {
                return null;
            }

            var i = items[index];
            items.RemoveAt(index);
            Changed();
            return i;
        }

        public void DropItem(InventoryItem item, Inventory otherInventory)
        {
            if (otherInventory != null)
            {
                // Passing null means any overflow in the receiving inventory is not forwarded
                // again.
                otherInventory.PutItem(item,null );
            }

            Changed();
        }

        private void Changed()
        {
            MessageManager.Dispatch(this);
        }
    }
}
