/*
 * Holds the round's inspector settings and resolves every character's shots. Awake publishes the
 * component as Game.Instance, and Start builds the Model.Game and the Player input controller.
 * OnInit, once called, creates the Location controller that runs sector closing, then refreshes
 * the location view. Static fields hold the character geometry set once by SetCharacterInfo, and
 * the current sector and width set by SetLocationWidth and read by GetCurrentSector. Shoot gets
 * the shooter's weapon origin through a SyncShooterWeaponOrigin message, casts a 2D ray and
 * damages the nearest hit zone that is not the shooter's.
 */
using System;
using System.Linq;
using MessageSystem;
using Model;
using UnityEngine;
using View;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Controller
{
    public class Game : MessagingBehaviour
    {
        public static Game Instance = null;

        public enum Event
        {
            LocationChanged
        }

        [Header("Gameplay settings")] 
        public int playersMin = 40;
        public int playersMax = 60;
        public int lootboxesCountMin = 30;
        public int lootboxesCountMax = 64;
        public float baseCharacterSpeed = 0.0015f;

        [Header("Map settings")] 
        public int mapWidth = 4;
        public int mapHeight = 4;

        public float sectorDefaultWidth = 40;
        public float safeTime = 120;
        public float waveTime = 120;

        public Model.Game GameModel;

        public Model.Sector.Type[] sectorTypes;

        /// <summary>
        /// Per-weapon-type tuning edited in the inspector; GetWeaponConfig finds entries by Type.
        /// </summary>
        [Serializable]
        public class WeaponConfig
        {
            public Model.Weapon.WeaponType Type;
            public float Distance;
            [Range(0, 100)]
            public int minDamage;
            [Range(0, 100)]
            public int maxDamage;
            [Range(0, 100)]
            public int critChance;
            [Range(0.05f, 3f)]
            public float shootDelay;
            [Range(0.05f, 3f)]
            public float reloadDelay;
            [Range(1, 3f)]
            public float critMultiplier;
            [Range(0, 2f)]
            public float characterSpeedMultiplier;
            public bool hasAmmo;
            public int loadedAmmoLimit;
            public int storedAmmoLimit;
            public Sprite icon;
            public Sprite ammoIcon;

            public int Damage()
            {
                return LocalUtils.RandomInt(minDamage, maxDamage);
            }
        }
        [Serializable]
        public class InventoryLimit
        {
            public Model.InventoryItem.Type type;
            public int limit;
        }
        
        [Header("Inventory item settings")] 
        public Sprite MedKitIcon;
        public WeaponConfig[] WeaponConfigs;
        public InventoryLimit[] InventoryLimits;
        public int AmmoWithWeapon = 30;
        public int[] sectorsToCloseByWave;
    

        [Header("Prefabs")] 
        public View.Character characterPrefab;
        public View.Lootbox chestPrefab;
        public View.Lootbox lootPrefab;
        public GameObject blood;

        [Header("Working data")]
        public View.Location locationView;
        public Player playerController;
        public Controller.Location locationController;

        private static bool characterInfoInitialized = false;
        public static float characterTotalTall;
        public static float characterHeadStart;
        public static float characterWeaponOrigin;

        public class SyncShooterWeaponOrigin
        {
            public Model.Character shooter;
            public Vector3 origin;
        }

        public static float locationWidth;

        public static int currentSector;

        /// <summary>
        /// Only the first call takes effect; the static flag keeps later calls, including those
        /// made by a new Game instance, from changing the character geometry.
        /// </summary>
        public static void SetCharacterInfo(float totalTall, float headStart, float weaponOrigin)
        {
            if (characterInfoInitialized)
            {
                return;
            }

            characterInfoInitialized = true;
            characterTotalTall = totalTall;
            characterHeadStart = headStart;
            characterWeaponOrigin = weaponOrigin;
        }


        public static void SetLocationWidth(float width, int sector)
        {
            locationWidth = width;
            currentSector = sector;
        }

        /// <summary>
        /// Width of a location: any location index above 0 is 60 wide. Location 0 is 395 for sector
        /// ids 0, 3, 12 and 15 and 640 for the rest. For example LocationWidth(3, 0) is 395,
        /// LocationWidth(5, 0) is 640 and LocationWidth(3, 2) is 60.
        /// </summary>
        public static float LocationWidth(int sector, int location)
        {
            if (location > 0)
            {
                return 60;
            }
            if (sector == 0 || sector == 3 || sector == 12 || sector == 15)
            {
                return 395;
            }
            return 640;
        }
        
        void Awake()
        {
            Instance = this;
        }

        void Start()
        {            
            locationView = GetComponent<View.Location>();

            GameModel = new Model.Game(this);
            playerController = new Player();
        }

        /// <summary>
        /// The round's Player controller, a plain class, stops listening with it, so a restarted
        /// round's input moves its own player once.
        /// </summary>
        void OnDestroy()
        {
            if (playerController != null)
            {
                MessageManager.Bind(playerController, false);
            }
        }

        public Model.Character Player()
        {
            return GameModel.Characters.Find(p => p.isPlayer);
        }

        /// <summary>
        /// Returns the first config whose Type matches, or null when none does, so later entries
        /// for a duplicated type are never used.
        /// </summary>
        public WeaponConfig GetWeaponConfig(Model.Weapon.WeaponType type)
        {
            return WeaponConfigs.ToList().Find(w => w.Type == type);
        }
        public InventoryLimit GetInventoryLimit(Model.InventoryItem.Type type)
        {
            return InventoryLimits.ToList().Find(l => l.type == type);
        }

        /// <summary>
        /// Looks the sector up by the static currentSector, so it returns null until
        /// SetLocationWidth has stored an id that exists in the map.
        /// </summary>
        public Model.Sector GetCurrentSector()
        {
            return GameModel.Map.Sectors.Find(s => s.id == currentSector);
        }

        /// <summary>
        /// Each call builds a new Location, which starts its own close and damage coroutines on
        /// this component and dispatches LocationChanged before the view is refreshed.
        /// </summary>
        public void OnInit()
        {
            locationController = new Controller.Location(this);
            UpdateView();
        }
        public void UpdateView()
        {
            if (locationView)
            {
                locationView.Init();
            }
        }

        [ContextMenu("Test")]
        public void PrintMap()
        {
            GameModel.Map.PrintAllMaps();
        }

        [Subscribe]
        public void Shoot(Shooting shooting)
        {
            var shooter = shooting.shooter;
            
            var sync = new SyncShooterWeaponOrigin();
            sync.shooter = shooter;
            sync.origin = Vector3.zero;
            
            // sync.origin is read straight after Dispatch, so a subscriber has to fill it during
            // the call; if none does, it stays Vector3.zero and the shot is dropped.
            MessageManager.Dispatch(sync);

            if (sync.origin == Vector3.zero)
            {
                return;
            }

            var origin = sync.origin;
            
            // A non-zero direction wins; otherwise the aim runs from the weapon origin to the
            // target point.
            var target = 
                shooting.direction.magnitude > 0 
                    ? shooting.direction
                    : shooting.point - origin;


            shooter.SetDirection(target.normalized);
            
            // The ray starts two units behind the origin along the aim and is capped at
            // WeaponDistance from that start; with a distance of 10 it reaches 8 units in front of
            // the origin. Only x and y count in the 2D cast.
            var allHitZones = Physics2D
                .RaycastAll(origin - target.normalized * 2, target+ target.normalized * 2, shooter.WeaponDistance())
                .OrderBy(h => h.distance)
                .Select(h =>
                {
                    // Each HitZone keeps its own RaycastHit2D so the damage call can use the exact
                    // hit point; sorting by distance first keeps the nearest zone at the front.
                    var z = h.collider.GetComponent<HitZone>();
                    if (z != null)
                    {
                        z.hit = h;
                    }

                    return z;
                })
                .Where(h => h != null && h.Character != shooter)
                .ToList();

            if (allHitZones.Count > 0)
            {
                // Only the nearest remaining zone takes damage, so one shot hits at most one
                // character.
                var firstZone = allHitZones[0];
                
                firstZone.Character.ReceiveDamage(shooter, firstZone.hit.point, firstZone.isHead);
            }
        }
    }
}
