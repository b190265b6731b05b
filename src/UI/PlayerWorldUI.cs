/*
 * Shows its child objects only while the player view is within showDistance. For loot interfaces,
 * Battle.ShowLootInterface must also be on. Update compares the wanted state with the active flag
 * and toggles the children only when they differ.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UI
{
    public class PlayerWorldUI : MonoBehaviour
    {
        public enum Type { LocationLink, LootInterface }

        public Type type;
        public bool active;

        public float showDistance = 10f;

        void Start()
        {
            SetActiveForChildren(false);
        }

        void Update()
        {
            var lootHidden = type == Type.LootInterface && !Battle.ShowLootInterface;
            // Without a player view, the children stay hidden.
            var tooFar = true;
            if (View.Location.Instance != null && View.Location.Instance.playerView != null)
            {
                tooFar = (View.Location.Instance.playerView.transform.position - transform.position).magnitude > showDistance;
            }

            // True when the current state disagrees with the wanted one: for example, being active
            // while the player is too far triggers hiding.
            if (active == (tooFar || lootHidden))
            {
                SetActiveForChildren(!active);
            }
        }

        private void SetActiveForChildren(bool isActive)
        {
            active = isActive;
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(isActive);
            }
        }
    }
}
