/*
 * Draws one sector on the map. The background shows closed or pulsing warning states, and a
 * highlight marks the current sector. On the current cell only, a pointer slides between way
 * points to show the player's position within the sector. Way points are picked for each connected
 * sector by its position relative to this one. Clicking a cell on the full map, but not on the
 * mini-map, moves the player to that sector.
 */
using System.Collections.Generic;
using System.Linq;
using Controller;
using Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    public class MapCell : MonoBehaviour, IPointerClickHandler
    {
        public Image bg;
        public Sprite warningBG;
        public Sprite closedBG;

        public Image current;
        public RectTransform Pointer;

        public RectTransform wayPointLeft;
        public RectTransform wayPointRight;
        public RectTransform wayPointTop;
        public RectTransform wayPointDown;

        public Sector Sector;

        public List<RectTransform> WayPoints;

        public bool isMiniMap;

        public void Setup(Sector sector, bool current, bool isMiniMap)
        {
            Sector = sector;
            this.isMiniMap = isMiniMap;
            if (this.current != null)
            {
                this.current.color = current ? Color.white : Color.clear;
            }
            SetupWayPoints(current);
        }

        public void SetupWayPoints(bool isCurrent)
        {
            WayPoints = new List<RectTransform>();
            // Non-current cells keep an empty list, so SetSelfPosition returns early for them.
            if (!isCurrent) return;
            var map = Controller.Game.Instance.GameModel.Map;
            WayPoints = map.ConnectedSectors(Sector).Select(SectorToWayPoint).ToList();
        }

        public RectTransform SectorToWayPoint(Sector s)
        {
            // A horizontal difference wins over a vertical one. A smaller y maps to the top, and a
            // sector at the same coordinates falls through to the bottom way point.
            if (s.x < Sector.x)
                return wayPointLeft;
            if (s.x > Sector.x)
                return wayPointRight;
            if (s.y < Sector.y)
                return wayPointTop;
            return wayPointDown;
        }

        private void Update()
        {
            if (Sector != null)
            {
                if (bg != null)
                {
                    Color c = Color.clear;
                    if (Sector.state == Model.Sector.State.Closed)
                    {
                        c = Color.white;
                        bg.sprite = closedBG;
                    }

                    if (Sector.state == Model.Sector.State.Warning)
                    {
                        // Alpha swings by up to 1 around 0.5 at 5 radians per second, a period of
                        // about 1.26 seconds.
                        c = new Color(1, 1, 1, 0.5f + (float)System.Math.Sin(Time.time * 5));
                        bg.sprite = warningBG;
                    }

                    bg.color = c;
                }

                SetSelfPosition();
            }
        }

        public void SetSelfPosition()
        {
            var player = Controller.Game.Instance.Player();
            if (WayPoints.Count <= 1 || player == null) return;
            float pos = player.position;
            int idx = 0;
            // With three or more way points only the first three are used, and each half of the
            // position range covers one segment. Position 0.75 becomes index 1 with t 0.5, halfway
            // between way points 1 and 2, while 0.25 gives t 0.5 between way points 0 and 1.
            if (WayPoints.Count > 2)
            {
                if (pos > 0.5f)
                {
                    idx += 1;
                    pos = pos * 2.0f - 1.0f;
                }
                else
                {
                    pos = pos * 2.0f;
                }
            }
            RectTransform left = this.WayPoints[idx];
            RectTransform right = this.WayPoints[idx + 1];
            // Vector2.Lerp clamps t to 0..1, so a position outside that range pins the pointer to
            // an end.
            this.Pointer.anchoredPosition = Vector2.Lerp(left.anchoredPosition, right.anchoredPosition, pos);

            Quaternion q = this.Pointer.localRotation;
            q.z = (player.direction.x >= 0) ? 180 : 0;
            this.Pointer.localRotation = q;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Sector == null || isMiniMap) return;
            Controller.Game.Instance.Player().ChangeSector(Sector.Id());
        }
    }
}
