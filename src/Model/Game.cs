/*
 * Builds and holds one round: the map, every character with a separate list of the living ones,
 * and the loot boxes. The constructor makes itself the static instance and starts StartGame on the
 * controller. Unity runs a coroutine up to its first yield at once, so spawning, the controller's
 * OnInit and this class's OnInit all finish before the constructor returns, and State is Play by
 * then. MoveContent, given the player, pulls loot and living characters into the player's current
 * location. OnCharacterDie shrinks the alive list and ends the round with messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Controller;
using MessageSystem;
using UnityEngine;

namespace Model
{
    [Serializable]
    public class Game
    {
        /// <summary>
        /// Set only by the controller-bound constructor, which first calls Destroy on the instance
        /// it replaces.
        /// </summary>
        public static Game instance;

        public Controller.Game ctx;

        public enum GameState
        {
            Init,
            Play,
            Over,
        }

        public GameState State;

        public Map Map;

        public Game(Controller.Game ctx)
        {
            if (Game.instance != null)
            {
                Game.instance.Destroy();
            }
            Game.instance = this;

            this.ctx = ctx;
            loading = ctx.StartCoroutine(StartGame());
        }

        public Game()
        {
        }

        private void Destroy()
        {
        }

        public List<Character> Characters = new List<Character>();
        public UnityEngine.Coroutine loading;
        public List<Character> CharactersAlive = new List<Character>();
        public List<LootBox> lootboxes = new List<LootBox>();
        /// <summary>
        /// Keys are "sector_location", so sector 3, location 2 gives "3_2". A key is added the
        /// first time the player enters that location, and loot is moved in only on that first
        /// visit.
        /// </summary>
        public List<string> ContentMoved = new List<string>();

        private IEnumerator StartGame()
        {
            Map = new Map(ctx.mapWidth, ctx.mapHeight);

            var charactersCount = LocalUtils.RandomInt(ctx.playersMin, ctx.playersMax);
            var playerSpawned = false;
            for (var i = 0; i < charactersCount; i++)
            {
                var character = new Character(ctx);
                // Only the first character created is the player; every later one is a bot given a
                // random entry from Bot.names, so bot names can repeat.
                if (!playerSpawned)
                {
                    character.isPlayer = true;
                    playerSpawned = true;
                    character.name = User.Instance != null ? User.Instance.Nickname : "YOURNICKNAME";
                }
                else
                {
                    character.name = LocalUtils.RandomElement(Bot.names);
                }

                var add = false;
                while (!add)
                {
                    character.sector = Map.RandomSector();
                    if (character.isPlayer)
                    {
                        // Each retry overwrites the player's random sector with 15, so only the
                        // position is rerolled for the player.
                        character.sector = 15;
                    }

                    character.CameFrom = LocationChange.Direction.Nowhere;
                    var sectorCharacters = Characters.Where(o => o.sector == character.sector);
                    character.position = LocalUtils.RandomFloat(0.03f, 0.97f);
                    // Rerolls the position until no character already in this sector lies within
                    // 0.05. With one at 0.50, a roll of 0.53 differs by 0.03 and is retried, and
                    // 0.56 is accepted. The new character is not in Characters yet, so it is never
                    // compared with itself.
                    if (!sectorCharacters.Any(o => Mathf.Abs(o.position - character.position) < 0.05))
                    {
                        add = true;
                    }
                }

                Characters.Add(character);
                CharactersAlive.Add(character);
            }

            // Loot boxes are placed the same way but at location 0 with a 0.01 spacing, and each
            // gets one random item from InventoryItem's parameterless constructor.
            var lootCount = LocalUtils.RandomInt(ctx.lootboxesCountMin, ctx.lootboxesCountMax);
            for (var i = 0; i < lootCount; i++)
            {
                var lootBox = new LootBox();
                var add = false;
                while (!add)
                {
                    lootBox.sector = Map.RandomSector();
                    lootBox.location = 0;
                    var sectorBoxes = lootboxes.Where(o => o.sector == lootBox.sector);
                    lootBox.position = LocalUtils.RandomFloat(0.03f, 0.97f);
                    if (!sectorBoxes.Any(o => Mathf.Abs(o.position - lootBox.position) < 0.01))
                    {
                        add = true;
                    }
                }

                lootBox.type = LootBox.Type.Loot;
                lootBox.inventory.items.Add(new InventoryItem());
                lootboxes.Add(lootBox);
            }

            // The controller's OnInit runs while State is still Init, and this class's OnInit then
            // switches it to Play.
            ctx.OnInit();
            OnInit();
            yield return null;
        }

        public void MoveContent(Character player)
        {
            if (!player.isPlayer)
            {
                return;
            }

            if (player.location > 0)
            {
                var id = $"{player.sector}_{player.location}";
                if (!ContentMoved.Contains(id))
                {
                    ContentMoved.Add(id);
                    // The first five boxes in list order that are not already in this location are
                    // moved. The query is lazy, but each box is reassigned only after the
                    // enumerator has passed it, so up to five distinct boxes move.
                    var movedBoxes = lootboxes.Where(lb => lb.sector != player.sector || lb.location != player.location)
                        .Take(5);
                    foreach (var lootBox in movedBoxes)
                    {
                        lootBox.sector = player.sector;
                        lootBox.location = player.location;
                        var add = false;
                        while (!add)
                        {
                            var otherBoxes = lootboxes.Where(o => o != lootBox && o.sector == player.sector && player.location == o.location);
                            lootBox.position = LocalUtils.RandomFloat(0.03f, 0.97f);
                            if (!otherBoxes.Any(o => Mathf.Abs(o.position - lootBox.position) < 0.01))
                            {
                                add = true;
                            }
                        }
                    }
                }

                var foundCharacter = CharactersAlive.Find(c => c != player && c.sector == player.sector && c.location == player.location);
                if (foundCharacter == null)
                {
                    // This runs only when location is above zero, so the count comes from
                    // LocalUtils.RandomInt(0, 2). ToList fixes the set, because otherwise the
                    // later candidates.Where would re-run Take over characters whose positions are
                    // being changed.
                    var candidates = CharactersAlive.Where(c => c != player)
                        .Take(player.location > 0 ? LocalUtils.RandomInt(0, 2) : LocalUtils.RandomInt(1, 5))
                        .ToList();

                    foreach (var candidate in candidates)
                    {
                        var add = false;
                        candidate.sector = player.sector;
                        candidate.location = player.location;
                        while (!add)
                        {
                            candidate.CameFrom = LocationChange.Direction.Nowhere;
                            var others = candidates.Where(o => o != candidate);
                            candidate.position = LocalUtils.RandomFloat(0.03f, 0.97f);
                            if (!others.Any(o => Mathf.Abs(o.position - candidate.position) < 0.05))
                            {
                                add = true;
                            }
                        }
                    }
                }
            }
        }

        private void OnInit()
        {
            State = GameState.Play;
            Characters.ForEach(c => c.birthTime = Time.time);
        }

        public void OnCharacterDie(Character character)
        {
            CharactersAlive.Remove(character);
            // The round ends when one character is left alive or when the player dies. With three
            // alive, a bot dying leaves two and nothing happens; the next bot death leaves one and
            // sends RoundPlay, RoundWin and then this game.
            if (CharactersAlive.Count == 1 || character.isPlayer)
            {
                State = GameState.Over;
                MessageManager.Dispatch(AchievementsManager.TrackedEvent.RoundPlay);
                MessageManager.Dispatch(character.isPlayer
                    ? AchievementsManager.TrackedEvent.Die
                    : AchievementsManager.TrackedEvent.RoundWin);
                MessageManager.Dispatch(this);
            }
        }
    }
}
