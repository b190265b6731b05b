/*
 * Handles battle-screen commands and game-state messages. Battle.Event messages toggle the map,
 * restart the scene, toggle the loot interface and pause the game. LocationChanged shows the
 * notForRooms objects only while the player's location is 0 or below. The model's first change to
 * Over hides the HideOnGameOver objects and shows the result screen.
 */
using System;
using Controller;
using MessageSystem;
using Model;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Game = Controller.Game;

namespace UI
{
    public class Battle : MessagingBehaviour
    {
        public enum Event
        {
            ToggleMap,
            Restart,
            ToggleLootInterface,
            TogglePause
        }

        public GameObject Map;
        public GameObject ResultScreen;

        public GameObject PauseScreen;

        public GameObject HandButton;

        public GameObject[] HideOnGameOver;

        /// <summary>
        /// Static, so the loot interface setting survives the scene reload that Restart performs.
        /// </summary>
        public static bool ShowLootInterface = true;

        public GameObject[] notForRooms;

        private Model.Game.GameState previousState;

        [Subscribe]
        public void OnEvent(Event e)
        {
            switch (e)
            {
                case Event.ToggleMap:
                    ToggleMap();
                    break;
                case Event.Restart:
                    // Restart reloads the scene by name, so the scene must stay named "Battle". A
                    // restart from the pause screen must not start the new battle paused.
                    Time.timeScale = 1;
                    SceneManager.LoadScene("Battle");
                    break;
                case Event.ToggleLootInterface:
                    ShowLootInterface = !ShowLootInterface;

                    if(HandButton != null)
                    {
                        var img = HandButton.GetComponent<Image>();
                        if (img)
                            img.color = ShowLootInterface ? new Color(1, 1, 1, 0.5f) : Color.white;
                    }
                    break;
                case Event.TogglePause:
                    if(PauseScreen != null)
                    {
                        // Any positive scale pauses to 0, and 0 resumes at 1; the pause screen is
                        // shown while the scale is below 1. Without a PauseScreen this event does
                        // nothing.
                        Time.timeScale = Time.timeScale > 0 ? 0 : 1;
                        PauseScreen.SetActive(Time.timeScale < 1);
                    }
                    break;
                default:
                    // Only the four declared events are handled; any other value cast to Event
                    // throws.
                    throw new ArgumentOutOfRangeException("e", e, null);
            }
        }

        [Subscribe]
        public void OnLocationChanged(Game.Event e)
        {
            if (e == Game.Event.LocationChanged)
            {
                var player = Game.Instance.Player();
                // Without a player, the objects keep their current visibility.
                if (player == null)
                    return;

                foreach(var go in notForRooms)
                {
                    go.SetActive(player.location <= 0);
                }
            }
        }

        [Subscribe]
        public void OnGameModelChange(Model.Game gameModel)
        {
            // previousState is written only on reaching Over, so the result screen opens once per
            // Battle instance; later Over messages, including a return to Over, are ignored.
            if (gameModel.State == previousState || gameModel.State != Model.Game.GameState.Over)
            {
                return;
            }

            previousState = gameModel.State;

            foreach(var go in HideOnGameOver)
            {
                go.SetActive(false);
            }
            ResultScreen.SetActive(true);
        }

        public void ToggleMap()
        {
            if (Map != null)
            {
                Map.SetActive(!Map.activeSelf);
            }
        }
    }
}
