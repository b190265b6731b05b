/*
 * Tracks whether the player stands near a chest holding something worth taking, and fires
 * OnLootEnter or OnLootOut each time that state changes. Lootbox views and the player transform
 * are found again on LocationChanged. Lootboxes are also found again whenever a Character message
 * reports a character that is not alive. Every frame, Update filters the boxes and auto-takes from
 * chests in range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Controller;
using Model;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace UI
{
    public class LootUIWatcher : MessageSystem.MessagingBehaviour
    {
        public UnityEvent OnLootEnter;
        public UnityEvent OnLootOut;

        public List<View.Lootbox> LootBoxes;
        public Transform Player;
        public float Distance;

        public bool state;

        // Use this for initialization
        void Start()
        {
            state = false;
            // Fires once at start so listeners begin in the out state, since Setup fires only on
            // changes.
            OnLootOut.Invoke();
        }

        private void Setup(bool newState)
        {
            // Events fire only on transitions, not every frame.
            if (newState != state)
            {
                state = newState;
                if (state)
                {
                    OnLootEnter.Invoke();
                }
                else
                {
                    OnLootOut.Invoke();
                }
            }
        }

        [MessageSystem.Subscribe]
        public void OnLocationChange(Controller.Game.Event e)
        {
            if (e == Controller.Game.Event.LocationChanged)
            {
                var player = FindObjectsOfType<View.Character>().ToList().Find(c => c.isPlayer);
                Player = player != null ? player.transform : null;
                LootBoxes = FindObjectsOfType<View.Lootbox>().ToList();
            }
        }

        [MessageSystem.Subscribe]
        public void OnCharacterChanged(Model.Character c)
        {
            // A death stages its chest after the location has loaded.
            if (!c.IsAlive())
            {
                LootBoxes = FindObjectsOfType<View.Lootbox>().ToList();
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (Player == null || LootBoxes == null || LootBoxes.Count < 1)
            {
                Setup(false);
                return;
            }

            if (LootBoxes.Any(l => l == null))
            {
                // Drops lootbox views destroyed since they were collected.
                LootBoxes = LootBoxes.Where(l => l != null).ToList();
            }

            // Keeps only chests; the x distance check includes Distance itself and ignores
            // vertical offset.
            var AvailableBoxes = LootBoxes.Where(
                    lootBox => lootBox.lootbox.type == LootBox.Type.Chest &&
                    Math.Abs(lootBox.transform.position.x - Player.position.x) <= Distance
                ).ToList();

            // Runs on every chest in range, each frame.
            AvailableBoxes.ForEach(l => l.AutoTakeAll());

            // Counts as loot only if some item has a positive value or is a weapon; a chest
            // holding only zero-value non-weapon items reports out.
            Setup(AvailableBoxes.Any(l => l.lootbox.inventory.items.Any(i => i.value > 0 || i.type == Model.InventoryItem.Type.Weapon)));
        }
    }
}
