/*
 * Shows one model loot box in the world and, when a panel is assigned, one item view per inventory
 * entry. Taking items moves them to the player and rebuilds the panel. Init must run after lootbox
 * is set. Later change messages for the same box reposition and rebuild it.
 */
using System;
using System.Collections.Generic;
using Controller;
using MessageSystem;
using UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace View
{
    public class Lootbox : MessagingBehaviour
    {
        public Model.LootBox lootbox;
        
        public RectTransform itemsPanel;
        public InventoryItem itemPrefab;
        public SpriteRenderer MainImage;
        public GameObject Window;

        public List<InventoryItem> items;

        public void Init()
        {
            if(lootbox != null) OnModelChange(lootbox);
        }

        [Subscribe()]
        public void OnModelChange(Model.LootBox c)
        {
            // Change messages arrive for every loot box, so only the one this view was given is
            // applied.
            if (c != lootbox) return;
            ApplyChanges();
        }

        void ApplyChanges()
        {    
            transform.position = Location.modelPositionToWorld(lootbox.position, lootbox.sector, lootbox.location);
            SetupPanel();
        }
        
        void SetupPanel()
        {
            if (MainImage != null && lootbox.inventory.items.Count > 0) MainImage.sprite = lootbox.inventory.items[0].Icon();
            if (itemsPanel == null) return;
            // Old item views are destroyed before rebuilding, so the panel never shows stale or
            // doubled entries.
            items.ForEach((item) => Destroy(item.gameObject));
            items.Clear();
            foreach (var element in lootbox.inventory.items) {
                var img = Object.Instantiate(itemPrefab, itemsPanel);
                items.Add(img);
                img.lootbox = this;
                // IndexOf returns the first match, so an item object listed twice gives both views
                // the same index.
                img.index = lootbox.inventory.items.IndexOf(element);
                img.SetItem(element);
            }

            if (lootbox.inventory.items.Count < 1 && Window != null) {
                Window.SetActive(false);
            }
        }

        public void TakeAll()
        {
            // Goes from the last index down, so an item removed by a pickup does not shift the
            // ones still to visit.
            for (int i = lootbox.inventory.items.Count - 1; i > -1; --i) {
                Take(i);
            }

            SetupPanel();
        }
        
        public void AutoTakeAll()
        {
            for (int i = lootbox.inventory.items.Count - 1; i > -1; --i) {
                AutoTake(i);
            }

            SetupPanel();
        }

        public void Take(int index)
        {
            var item = lootbox.inventory.GetItem(index);
            var player = Game.Instance.playerController.player;
            player.PickupItem(item, lootbox.inventory);
            SetupPanel();
            // Only Loot boxes are destroyed when emptied; chests stay. Destroy takes effect at
            // frame end, so SetupPanel still runs after it in AutoTake.
            if (lootbox.type == Model.LootBox.Type.Loot && lootbox.inventory.items.Count < 1) {
                Destroy(gameObject);
            }
        }
        
        public void AutoTake(int index)
        {
            var item = lootbox.inventory.GetItem(index);
            var player = Game.Instance.playerController.player;
            player.AutoPickupItem(item, lootbox.inventory);
            if (lootbox.type == Model.LootBox.Type.Loot && lootbox.inventory.items.Count < 1) { Destroy(gameObject);  }
            SetupPanel();
        }
    }
}
