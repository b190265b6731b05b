/*
 * Loads the scene for the player's current place additively, replacing the previous one. It then
 * spawns views for the characters and loot boxes that share the player's sector and location. Init
 * sets the static Instance and starts the first load. After that, each player change whose
 * computed scene name differs starts a reload. The loading and loaded flags, together with
 * loadedLocationName, keep one load running at a time and tell the next load which scene to
 * unload. LocationChanged is dispatched only after a load completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Controller;
using MessageSystem;
using Model;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace View
{
    public class Location : MessagingBehaviour
    {
        public static Location Instance;
        public Sector.Type loadedLocation;
        public bool loading;
        public bool loaded;
        public string loadedLocationName;
        public Character playerView;

        /// <summary>
        /// Model positions are scaled by the location's width: position 0.5 in a location 20 units
        /// wide gives x = 10. worldPositionToModel divides back.
        /// </summary>
        public static Vector3 modelPositionToWorld(float position, int sector, int location)
        {
            float locationWidth = Controller.Game.LocationWidth(sector, location);
            return Vector3.right*position*locationWidth;
        }

        public static float worldPositionToModel(Vector3 position, int sector, int location)
        {
            float locationWidth = Controller.Game.LocationWidth(sector, location);
            return position.x/locationWidth;
        }

        public void Init()
        {
            Instance = this;
            StartCoroutine(LoadLocation());
        }

        [Subscribe()]
        public void OnCharacterChange(Model.Character character)
        {
            // Only player changes matter. Moving between two non-zero locations gives the same
            // name "Room" and so does not reload.
            if (character.isPlayer) {
                if (CurrentLocationName() != loadedLocationName) StartCoroutine(LoadLocation());
                return;
            }
        }

        /// <summary>
        /// Location 0 of sector 3 maps to "Location_3", any other location to "Room", and no player
        /// to "Menu".
        /// </summary>
        string CurrentLocationName()
        {
            var chars = Model.Game.instance.Characters;
            var player = chars.Find((c) => { return c.isPlayer; } );
            if (player != null) {
                if(player.location == 0)
                    return "Location_" + player.sector;
                return "Room";
            }
            return "Menu";
        }

        IEnumerator LoadLocation()
        {
            // A call made while another load runs returns at once, so loads never overlap.
            if (this.loading) yield break;
            this.loading = true;

            // Scenes load additively, so the previous one must be unloaded first or both would
            // stay loaded.
            if (loaded)
                yield return SceneManager.UnloadSceneAsync(loadedLocationName);

            List<Model.Character> allCharacters = Model.Game.instance.Characters;
            Model.Character playerCharacter = allCharacters.Find(c => c.isPlayer);
            if (playerCharacter == null)
            {
                // The old scene is gone, so nothing counts as loaded and later loads may run.
                this.loading = loaded = false;
                loadedLocationName = null;
                yield break;
            }

            string sceneName = CurrentLocationName();
            var sceneLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            yield return sceneLoad;

            // Making the new scene active places the views instantiated below in it, so unloading
            // it later removes them too.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
            
            // Runs after the old scene is gone, so only the new scene's borders are found.
            SetLocationWidth(playerCharacter.sector);
            
            IEnumerable<Model.Character> characters = allCharacters.Where(c => c.sector == playerCharacter.sector && c.location == playerCharacter.location);
            foreach (var character in characters)
            {
                View.Character charView = Instantiate(Controller.Game.Instance.characterPrefab);
                charView.character = character;
                if (character.isPlayer) playerView = charView;
                charView.Init();
                character.Changed();
            }
            
            IEnumerable<LootBox> lootBoxes = Model.Game.instance.lootboxes.Where(c => c.sector == playerCharacter.sector && c.location == playerCharacter.location);
            foreach (var lootbox in lootBoxes)
            {
                StageLootBox(lootbox);
            }

            loaded = true;
            this.loading = false;
            loadedLocationName = sceneName;

            MessageSystem.MessageManager.Dispatch(global::Controller.Game.Event.LocationChanged);
        }
        
        public void StageLootBox(LootBox lootbox)
        {
            // Empty Loot boxes are not shown; chests are staged even when empty.
            if (lootbox.type == LootBox.Type.Loot && lootbox.inventory.items.Count < 1) return;

            List<Model.Character> allCharacters = Model.Game.instance.Characters;
            Model.Character playerCharacter = allCharacters.Find(c => c.isPlayer);
            if (playerCharacter == null) return;
            
            if (lootbox.sector != playerCharacter.sector) return;
            
            Lootbox prefab = lootbox.type == LootBox.Type.Loot ? Controller.Game.Instance.lootPrefab : Controller.Game.Instance.chestPrefab;
            
            Lootbox lootboxView = Instantiate(prefab);
            lootboxView.lootbox = lootbox;
            lootboxView.Init();
        }

        void SetLocationWidth(int sector)
        {
            LocationBorder[] borders = FindObjectsOfType<LocationBorder>();
            // Width is the distance between exactly two borders: borders at x = -10 and 10 give
            // 20. Any other count leaves the width unchanged.
            if (borders.Length != 2) {
                print("Warning! it should be two location borders!");
                return;
            }
            Controller.Game.SetLocationWidth(Math.Abs(borders[0].transform.position.x - borders[1].transform.position.x), sector);
        }
    }
}
