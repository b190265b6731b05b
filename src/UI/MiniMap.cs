/*
 * Scrolls the mini-map content so the player's current sector sits at a fixed spot, then refreshes
 * the child Map. This runs on enable and on each LocationChanged message, and is skipped while
 * there is no game model or it is still initialising.
 */
using System;
using Controller;
using Model;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UI
{
    public class MiniMap : MessageSystem.MessagingBehaviour
    {
        public RectTransform Viewport;
        public RectTransform Content;

        public float initialX = -30;
        public float initialY = 30;
        public float shiftUnit = 30;

        [MessageSystem.Subscribe]
        public void OnGameEvent(Controller.Game.Event e)
        {
            switch (e)
            {
                case Controller.Game.Event.LocationChanged:
                    {
                        Setup();
                        break; 
                    }
                default:
                    throw new ArgumentOutOfRangeException("e", e, null);
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            Setup();
        }

        public void Setup()
        {
            if (Controller.Game.Instance.GameModel == null || Controller.Game.Instance.GameModel.State == Model.Game.GameState.Init) return;
            var current = Controller.Game.Instance.GameModel.Map.Sectors.Find(s => s.Id() == Controller.Game.Instance.Player().sector);
            if (Content != null)
            {
                // Moves one shiftUnit per sector step: with the defaults, sector (2, 1) puts the
                // content at (-30 - 60, 30 + 30) = (-90, 60).
                Content.anchoredPosition = new Vector2( initialX - current.x*shiftUnit, initialY + current.y * shiftUnit);
            }

            var map = GetComponentInChildren<Map>();
            if (map != null)
            {
                map.Setup();
            }
        }
    }
}
