/*
 * Drives the scene view of one model character. Model change messages for that character run
 * ApplyChanges, which moves and faces the avatar, picks the weapon variant, shows or hides the
 * cross and sets animator values and effects. A trailing Sync reruns ApplyChanges 0.1 s after the
 * latest message. Recent damage or a recent sector change starts a colour-flash coroutine, each
 * guarded by a flag against a second copy, and shooting messages aim and fire the weapon while
 * weapon-origin requests get this character's weapon position.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using MessageSystem;
using UnityEngine;
using UnityEngine.UI;
using Model;
using Controller;
using UnityEngine.Animations;
using View.Avatar;

namespace View
{
    public class Character : MessagingBehaviour
    {
        public Model.Character character;
        public bool isPlayer;
        public bool isMoving;
        public Vector2 direction;
        public Animator Animator;
        public SpriteRenderer[] spritesToColorize;
        public SkinnedMeshRenderer[] MeshesToColorize;
        public Color color;
        public Color HurtColor;
        public Color InvulnerableColor;
        public bool Colorclear;
        /// <summary>
        /// Handle of the pending trailing Sync; it is cleared when Sync runs and replaced on each
        /// model change.
        /// </summary>
        public Coroutine syncTimeout = null;
        public Transform Stickman;
        public Transform weaponOrigin;
        public Transform top;
        public Transform headStart;
        public bool isAlive = true;
        public GameObject healEffect;
        public GameObject reloadEffect;
        public Text Nick;
        public float initialXScale;
        public List<GameObject> OnlyPlayerObjects;
        public bool is3d;
        /// <summary>
        /// Animation angle offsets indexed by GunType(), so with is3d set this array needs entries
        /// 0 to 2.
        /// </summary>
        public float[] animationAngleShiftByGunType;

        // cache
        SimpleCCD[] IKScripts;
        View.Avatar.Weapon[] WeaponScripts;
        /// <summary>
        /// Set while the matching flash coroutine runs, so repeated messages don't start another
        /// copy.
        /// </summary>
        bool isPlayingInvulnarability = false;
        bool isPlayingHurt = false;
        /// <summary>
        /// Time of the last applied move; SetAnimationVariables reads it to decide the Moving flag.
        /// </summary>
        float lastMovementTime = 0;
        Cross cross;

        void Start()
        {
            // Reports the heights of top, head start and weapon origin above this character's root
            // to the game.
            Controller.Game.SetCharacterInfo(
                top.position.y - transform.position.y,
                headStart.position.y - transform.position.y,
                weaponOrigin.position.y - transform.position.y);
            // IK solvers are cached only when active, but weapons are cached even when inactive,
            // so the flips in ApplyChanges also reach inactive weapon variants.
            IKScripts = GetComponentsInChildren<SimpleCCD>();
            WeaponScripts = GetComponentsInChildren<View.Avatar.Weapon>(true);
            cross = GetComponentInChildren<Cross>();

            // Each hit collider present at start learns which model character it belongs to.
            foreach (var z in GetComponentsInChildren<HitZone>())
            {
                z.Character = character;
            }

            // A character that came from a neighbouring location is placed at the first location
            // exit on the side it came from, converted to model coordinates. Clearing CameFrom
            // afterwards keeps this from running again.
            if (character.CameFrom != LocationChange.Direction.Nowhere)
            {
                var anyLC = FindObjectsOfType<LocationChange>().FirstOrDefault(m => 
                    m.direction == character.CameFrom && 
                    m.type == LocationChange.Type.Location);

                if (anyLC != null)
                {
                    character.position = Location.worldPositionToModel(anyLC.transform.position,
                        character.sector, character.location);
                }
                character.CameFrom = LocationChange.Direction.Nowhere;
            }
        }   

        void OnDestroy()
        {
            isAlive = false;
        }

        public void Init()
        {
            // Does nothing until character is assigned.
            if (character != null)
            {
                ChooseColor();
                Colorize(color);
                if (Nick != null)
                {
                    // Only the player's nick is shown, and its text is taken from the User when
                    // one exists.
                    if (character.isPlayer)
                    {
                        Nick.gameObject.SetActive(true);
                        if (User.Instance != null)
                        {
                            Nick.text = User.Instance.Nickname;
                        }
                    }
                    else
                    {
                        Nick.gameObject.SetActive(false);
                    }
                }

                var bot = GetComponent<Controller.Bot>(); 
                if (bot)
                {
                    bot.character = character;
                }

                OnlyPlayerObjects.ForEach(o => o.SetActive(character.isPlayer));
            }
        }

        public void ChooseColor()
        {
            if (character.isPlayer)
            {
                color = Color.black;
            }
            else
            {
                // Bots get a random colour kept away from the player's black. With draws from 0 to
                // 1, each channel lands between 0.3 and 1.0, so a draw of 0.5 gives 0.65.
                color = new Color(0.3f + LocalUtils.RandomFloat(0f,1f) * 0.7f, 0.3f + LocalUtils.RandomFloat(0f,1f) * 0.7f, 0.3f + LocalUtils.RandomFloat(0f,1f) * 0.7f);
            }
        }

        public void Colorize(Color color)
        {
            foreach (var sprite in spritesToColorize)
            {
                sprite.color = color;
            }

            foreach (var mesh in MeshesToColorize)
            {
                // Renderer.material gives each renderer its own material instance, so the tint
                // does not reach other renderers that share the asset.
                mesh.material.color = color;
            }
        }

        public IEnumerator PlayInvulnarability()
        {
            if (isPlayingInvulnarability)
            {
                yield break;
            }
            isPlayingInvulnarability = true;
            // Runs once per frame while the model reports invulnerability, then restores the base
            // colour.
            while (character != null && character.isInvulnarable())
            {
                // The blend weight 0.5 + sin/2 moves between 0 and 1, so the tint pulses between
                // the base colour and InvulnerableColor.
                Color c = Color.Lerp(color, InvulnerableColor, 0.5f + Mathf.Sin(Time.time * 5) / 2);
                
                Colorize(c);
                
                yield return null;
            }
            isPlayingInvulnarability = false;
            Colorize(color);            
        }

        public IEnumerator PlayHurt()
        {
            if (isPlayingHurt)
            {
                yield break;
            }
            isPlayingHurt = true;
            var startTime = Time.time;

            Colorize(HurtColor);
            if (Animator != null)
            {
                Animator.SetTrigger("Hit");
            }

            while (character != null)
            {
                // Measured from the model's lastDamageTime, so a new hit during the fade restarts
                // it within the same coroutine; damage 0.2 s ago gives a progress of 0.4.
                float progress = (Time.time - character.lastDamageTime) / 0.5f;
                Color c = Color.Lerp(HurtColor, color, progress);
                Colorize(c);
                // The fade ends once 0.5 s have passed, after which the base colour is set
                // exactly.
                if (progress >= 1.0)
                {
                    break;
                }

                yield return null;
            }
            isPlayingHurt = false;
            Colorize(color);
        }

        public IEnumerator Sync()
        {
            // Runs only if no newer model change has restarted it, so the view is reapplied once
            // changes stop, which for example turns Moving off.
            yield return new WaitForSeconds(0.1f);
            syncTimeout = null;
            ApplyChanges();
        }

        [Subscribe]
        public void OnModelChange(Model.Character c)
        {
            // Messages about other characters are ignored.
            if (c != character)
            {
                return;
            }

            // Stops the previous trailing Sync, so only the one started below runs, 0.1 s after
            // this change.
            if (syncTimeout != null)
            {
                StopCoroutine(syncTimeout);
            }

            isPlayer = c.isPlayer;

            ApplyChanges();

            syncTimeout = StartCoroutine(Sync());

            // Within 0.5 s of damage, or of a sector change, the hurt or invulnerability flash
            // starts; the guard flags keep a second copy from running.
            if (Time.time - character.lastDamageTime < 0.5f)
            {
                StartCoroutine(PlayHurt());
            }

            if (Time.time - character.sectorChangeTime < 0.5f)
            {
                StartCoroutine(PlayInvulnarability());
            }
        }

        [Subscribe]
        public void Shoot(Model.Shooting shooting)
        {
            if (shooting.shooter == character)
            {
                var weapon = GetComponentInChildren<View.Avatar.Weapon>();
                if (weapon != null)
                {
                    // A non-zero point aims at that world point; a non-zero direction is applied
                    // after it and wins when both are set.
                    if (shooting.point.magnitude > 0)
                    {
                        weapon.SetPoint(shooting.point);
                        SetAngle(shooting.point - weaponOrigin.position);
                    }

                    if (shooting.direction.magnitude > 0)
                    {
                        weapon.SetDirection(shooting.direction);
                        SetAngle(shooting.direction);
                    }
                    
                    weapon.Shoot();
                }

                // do not doing meele attack for forearm and also when no animator
                if (!Model.Weapon.weaponWithCross.Contains(character.WeaponType(true)) &&
                    Animator != null)
                {
                    Animator.SetTrigger("AttackTrigger");
                }
            }
        }

        [Subscribe]
        public void OnSyncWeaponOrigin(Controller.Game.SyncShooterWeaponOrigin e)
        {
            if (e.shooter == character)
            {
                // The answer is written into the event object itself.
                e.origin = weaponOrigin.position;
            }
        }

        private float rotationToDirection(Vector3 dir)
        {
            // Vector3.Angle is unsigned, so y gives the sign: (0,-1) yields -90 and (1,1) yields
            // 45.
            float angle = Vector3.Angle(Vector3.right, dir);
            return dir.y > 0 ? angle : -angle;
        }

        private void SetAngle(Vector3 dir)
        {
            if (cross != null)
            {
                cross.SetDirection(dir);
            }

            if (is3d)
            {
                // Left and right aims give the same angle here, because facing is handled by
                // rotating the Stickman; (-1,1) becomes (1,1), an angle of 45, plus the gun-type
                // offset.
                dir.x = Mathf.Abs(dir.x);
                var angle = rotationToDirection(dir);
                Animator.SetFloat("Angle", angle + animationAngleShiftByGunType[GunType()]);
            }
        }

        public void SetShootDirection(Vector3 dir)
        {
            var weapon = GetComponentInChildren<View.Avatar.Weapon>();
            if (weapon != null)
            {
                weapon.SetDirection(dir);
            }

            SetAngle(dir);
        }

        private void ApplyChanges()
        {
            // The model position is converted to world space for the character's own sector and
            // location.
            Vector3 newPosition = Location.modelPositionToWorld(character.position, character.sector, character.location);

            // Only the horizontal gap counts. A shift of 0.1 or less in x leaves the position
            // untouched even if y changed, while a shift of 0.3 moves the view to the new spot and
            // marks a move.
            float distanceMoved = System.Math.Abs(newPosition.x - transform.position.x);
            if (distanceMoved > 0.1f)
            {
                transform.position = newPosition;
                lastMovementTime = Time.time;
                isMoving = true;
            }
            else
            {
                isMoving = false;
            }

            direction = character.direction;
            SetShootDirection(direction);

            // 3D avatars turn to face left or right. 2D avatars mirror through the x scale, and
            // their IK solvers and weapons are told of the flip so their angle maths flips with
            // them.
            if (is3d)
            {
                Stickman.localRotation = Quaternion.LookRotation(character.direction.x < 0 ? Vector3.left : Vector3.right);
            }
            else
            {
                Vector3 scale = Stickman.localScale;
                scale.x = character.direction.x < 0 ? -1 : 1;
                Stickman.localScale = scale;
                if (IKScripts != null)
                {
                    foreach (var IKScript in IKScripts)
                    {
                        IKScript.isFlipped = character.direction.x < 0;
                    }
                }

                if (WeaponScripts != null)
                {
                    foreach (var WScript in WeaponScripts)
                    {
                        WScript.IsFlipped = character.direction.x < 0;
                    }
                }
            }

            var sm = GetComponentInChildren<View.Avatar.Stickman>();
            var weapon = character.WeaponType(true);
            
            if (cross)
            {
                // The aiming cross appears only for weapon types listed in weaponWithCross.
                cross.Show(Model.Weapon.weaponWithCross.Contains(weapon));
            }

            if (sm)
            {
                // Changing weapon clears a queued attack trigger, so it isn't played with the new
                // weapon.
                if (weapon != sm.weaponedBy && Animator != null)
                {
                    Animator.ResetTrigger("AttackTrigger");
                }

                sm.weaponedBy = weapon;
                sm.Setup();
            }

            SetAnimationVariables();
        }

        private int GunType()
        {
            // Maps the weapon to the animator's gun class: Ak, Sniper and Shotgun give 2, Pistol
            // gives 1, and anything else gives 0.
            switch(character.WeaponType(true))
            {
                case Model.Weapon.WeaponType.Ak:
                case Model.Weapon.WeaponType.Sniper:
                case Model.Weapon.WeaponType.Shotgun:
                return 2;
                case Model.Weapon.WeaponType.Pistol:
                return 1;
                default:
                return 0;

            }
        }

        private void SetAnimationVariables()
        {
            bool isDead = character.hp <= 0;
            if (isDead)
            {
                // Dead characters have their hit zone objects deactivated.
                var zones = GetComponentsInChildren<HitZone>();
                foreach (var zone in zones)
                {
                    zone.gameObject.SetActive(false);
                }
            }

            if (Animator != null)
            {
                Animator.SetBool("Dead", isDead);

                // True only in the frame where ApplyChanges moved the view; the trailing Sync, 0.1
                // s later, sets it back to false.
                bool isMoving = Time.time - lastMovementTime <= 0.0001f;
                Animator.SetBool("Moving", isMoving);
                Animator.SetFloat("Run", isMoving ? 0.8f : 0);

                Animator.SetInteger("GunType", GunType());

                // The Jump trigger is cleared whenever the model isn't jumping, so a trigger left
                // unconsumed does not fire later.
                if (character.isJumping)
                {
                    Animator.SetTrigger("Jump");
                }
                else
                {
                    Animator.ResetTrigger("Jump");
                }
            }

            if (healEffect != null)
            {
                healEffect.SetActive(character.isHealing);
            }

            if (reloadEffect != null)
            {
                reloadEffect.SetActive(character.isReloading);
            }
        }        
    }

    /// <summary>
    /// Marker on a hit collider that names its model character, filled in by Character.Start, and
    /// records whether it covers the head.
    /// </summary>
    public class HitZone : MonoBehaviour
    {
        public Model.Character Character;
        public bool isHead;
        public RaycastHit2D hit;
    }
}
