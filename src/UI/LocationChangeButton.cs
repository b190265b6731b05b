/*
 * Shows a location-change button while the player's view stands horizontally near a LocationChange
 * marker. When pressed, it moves the player either to the marker's room or to the neighbouring
 * sector in the marker's direction. LocationChanged messages rebuild the cached player view,
 * marker list and connected sectors, then recheck visibility. Player Character messages recheck
 * visibility on their own. Activate and ChangeCandidate both take the first marker in range, using
 * the same horizontal test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Controller;
using Model;
using UnityEngine;

namespace UI
{
    public class LocationChangeButton : MessageSystem.MessagingBehaviour
    {
        public List<Sector> NextSectors;

        public GameObject Button;
        public float Distance;
        public View.Character Player;
        public LocationChange[] Markers;

        // Use this for initialization
        void Start()
        {
            // Stays hidden until a player Character message finds a marker in range.
            Button.SetActive(false);
        }

        [MessageSystem.Subscribe]
        public void OnLocationChange(Controller.Game.Event e)
        {
            if (e == Controller.Game.Event.LocationChanged)
            {
                Setup();
                // Rechecks straight away, since the scene's markers and player view were just
                // replaced.
                if (Player != null) OnCharacterChanged(Player.character);
            }
        }

        [MessageSystem.Subscribe]
        public void OnCharacterChanged(Character c)
        {
            if (c.isPlayer)
            {
                if (Player != null && Markers != null)
                {
                    // Only the x distance counts; any vertical offset is ignored.
                    Button.SetActive(Array.Find(Markers, m => Mathf.Abs(m.transform.position.x - Player.transform.position.x) < MinDistanceToShow(m)) != null);
                }
            }
        }

        public void Activate()
        {
            var marker = Array.Find(Markers, m => Mathf.Abs(m.transform.position.x - Player.transform.position.x) < MinDistanceToShow(m));
            var character = Controller.Game.Instance.Player();
            if (marker.type == LocationChange.Type.Room)
            {
                character.ChangeRoom(marker.roomNumber);
                // Room 0 keeps the player's current position; any other room places the player at
                // the marker's position value.
                if (marker.roomNumber > 0) character.position = marker.position;
            }
            else
            {
                var map = Controller.Game.Instance.GameModel.Map;
                var nSector = ChangeCandidate(character);
                if (map != null && nSector != null)
                {
                    if (marker != null)
                        character.CameFrom = LocationChange.Opposites[marker.direction];
                    character.ChangeSector(nSector.id);
                }
            }
        }

        float MinDistanceToShow(LocationChange marker)
        {
            // Room markers trigger from the full Distance, other markers from an eighth of it:
            // with Distance 8, that is within 8 units versus within 1.
            return marker.type == LocationChange.Type.Room ? Distance : Distance/8f;
        }

        public Sector ChangeCandidate(Character player)
        {
            if (Player != null && Markers != null)
            {
                var marker = Array.Find(Markers, m => Mathf.Abs(m.transform.position.x - Player.transform.position.x) < MinDistanceToShow(m));
                if (marker != null)
                {
                    if (player == null) return null;
                    var map = Controller.Game.Instance.GameModel.Map;
                    if (map == null) return null;
                    var sector = map.Sectors.Find(s => s.id == player.sector);
                    // Sector ids are read as a grid four wide: from sector 5, north is 1, south 9,
                    // east 6 and west 4. Find returns null when no sector has that id.
                    switch (marker.direction)
                    {
                        case LocationChange.Direction.North:
                            return map.Sectors.Find(s => s.id == sector.id - 4);
                        case LocationChange.Direction.East:
                            return map.Sectors.Find(s => s.id == sector.id + 1);
                        case LocationChange.Direction.West:
                            return map.Sectors.Find(s => s.id == sector.id - 1);
                        case LocationChange.Direction.South:
                            return map.Sectors.Find(s => s.id == sector.id + 4);
                    }
                }
            }
            return null;
        }

        private void Setup()
        {
            // Refreshes the scene references that the location change replaced.
            Player = FindObjectsOfType<View.Character>().FirstOrDefault(p => p.character.isPlayer);
            Markers = FindObjectsOfType<LocationChange>();
            var player = Controller.Game.Instance != null ? Controller.Game.Instance.Player() : null;
            var map = Model.Game.instance != null ? Model.Game.instance.Map : null;
            NextSectors = new List<Sector>();
            if (map != null && player != null)
            {
                var sector = map.Sectors.Find(s => s.id == player.sector);
                NextSectors.AddRange(map.ConnectedSectors(sector));
            }
        }
    }
}
