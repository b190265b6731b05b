/*
 * Drives a non-player character each frame by choosing between shooting, chasing and wandering.
 * Update skips null or player-controlled characters and calls Deside, which sets IsDesidedToMove,
 * IsDesidedToShoot, moveDirection and shootPoint. Update then turns those fields into
 * MoveLeft/MoveRight and Shoot calls. Deside does nothing for five seconds after the character's
 * birthTime; after that it lets SetWeapon widen the weapon pool as the character ages and looks
 * for the nearest other living character in the same sector and location. moveDirection persists
 * between frames, so a wandering bot keeps its heading until it nears an edge.
 */
using System;
using System.Linq;
using Model;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Controller
{
    public class Bot : MonoBehaviour
    {
        
        public static string[] names = new string[]
        {
            "Hellstaff",
            "Dominator",
            "Darkshaper",
            "AnnyMars",
            "Bloodray",
            "GAMER",
            "Skillet",
            "Bloodfire",
            "Kezan",
            "Ironfire",
            "Alien",
            "Blackbrand",
            "Topmen",
            "Alsantrius",
            "FEISKO",
            "Quemal",
        };
        public Character character;
        public float MissRadius;
        public float ShootRange;
        public bool IsDesidedToMove;
        public float moveDirection;
        public bool IsDesidedToShoot;
        public Vector3 shootPoint;
        public int WeaponStage;
        public Weapon.WeaponType[] WeaponStages;
        public int SecondsInWeaponStage = 30;

        /// <summary>
        /// Advances WeaponStage one step whenever the character's age passes WeaponStage ×
        /// SecondsInWeaponStage, then gives a weapon drawn from the first WeaponStage entries of
        /// WeaponStages. With the default 30 and three stages, the first call reaches stage 1 with
        /// a pool of one. Age over 30 reaches stage 2 and over 60 stage 3; over 90 stage 4 gives
        /// nothing. Only one step is taken per call.
        /// </summary>
        public void SetWeapon()
        {
            if (Time.time - character.birthTime > WeaponStage * SecondsInWeaponStage)
            {
                WeaponStage++;
                if (WeaponStage <= WeaponStages.Length)
                {
                    character.PickupItem(
                        new InventoryItem(
                            InventoryItem.Type.Weapon, 
                            LocalUtils.RandomElement(WeaponStages.ToList().GetRange(0, WeaponStage))
                        ),
                        null
                    );
                }
            }
        }

        public void Deside()
        {
            if (Time.time - 5f < character.birthTime)
            {
                return;
            }

            SetWeapon();

            IsDesidedToMove = false;
            IsDesidedToShoot = false;
            

            if (character == null || !character.IsAlive())
            {
                return;
            }


            var myWorld = View.Location.modelPositionToWorld(character.position, character.sector, character.location);
            // Candidates are sorted by distance in model position, so the loop meets the nearest
            // one first and acts only on the first that lies within ShootRange in world space.
            var visibleCharacters = Model.Game.instance.CharactersAlive
                .Where(c => 
                    c.sector == character.sector &&
                    c.location == character.location &&
                    c != character
                )
                .OrderBy(c => 
                    Math.Abs(c.position - character.position)
                );

            // Кидаюсь на всех игроков, кто в зоне видимости меня
            foreach (var target in visibleCharacters)
            {
                var targetWorld = View.Location.modelPositionToWorld(target.position, target.sector, target.location);
                var shootDirection = targetWorld - myWorld;
                var distance = shootDirection.magnitude;
                
                // В зоне атаки самый близжайший
                if (distance <= ShootRange)
                {
                    // Shoots only when the weapon reaches farther than the target; otherwise the
                    // sign of the world-space x offset tells Update which way to walk toward it.
                    if (character.WeaponDistance() > distance)
                    {
                        IsDesidedToShoot = true;
                        shootPoint = targetWorld + Vector3.up * Game.characterWeaponOrigin;
                    }
                    // Если больше - иду к нему
                    else
                    {
                        IsDesidedToShoot = false;
                        IsDesidedToMove = true;
                        moveDirection = shootDirection.x;
                    }

                    return;
                }
            }

            if (IsDesidedToMove || IsDesidedToShoot) return;

            IsDesidedToMove = true;

            // Near either end of the location the heading is forced inward. A heading close to
            // zero is replaced with a random value between -1 and 1, whose sign alone decides the
            // direction in Update.
            if (character.position < 0.05)
            {
                moveDirection = 1;
            }
            else if (character.position > 0.95)
            {
                moveDirection = -1;
            }
            else if (Math.Abs(moveDirection) < 0.001f)
            {
                moveDirection = LocalUtils.RandomFloat(-1, 1);
            }
        }
        
        public void Update()
        {
            if (character == null)
            {
                return;
            }

            if (character.isPlayer)
            {
                return;
            }
            
            Deside();

            if (IsDesidedToMove)
            {
                if (moveDirection > 0)
                {
                    character.MoveRight();
                }
                else
                {
                    character.MoveLeft();
                }
            }

            if (IsDesidedToShoot)
            {
                // The aim point is jittered by a random offset inside a sphere of radius
                // MissRadius, so a MissRadius of 0 aims exactly at the target's weapon-height
                // point.
                character.Shoot(shootPoint + UnityEngine.Random.insideUnitSphere * MissRadius, Vector3.zero);
            }
        }
    }
}
