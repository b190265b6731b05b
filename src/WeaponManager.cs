/*
 * Runs one weapon's firing, ammo and reload state through an Animator. Each frame, Update counts
 * down the shot cooldown and reload timers, then finishes any reload whose timer has run out.
 * Shoot fires when the magazine holds rounds and the cooldown has expired, or asks for a reload
 * when the magazine is empty. Non-automatic weapons also need StopShoot between shots. A reload
 * moves rounds from AmmoCount into AmmoCaseCount and, for the player's weapon, drives a countdown
 * panel under the player's Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponManager : MonoBehaviour
{
    [Header("Weapon Property")]
    public int WeaponType; //1 = Pistol, 2 = Avtomat 
    public int[] Damage;
    public float ShootDelay; //задержка перед след выстрелом
    public int MaxAmmoCase; //макс. патронов в магазине
    public int AmmoCaseCount; //кол-во патронов на данный момент
    
    public bool isAvtomatic;
    public int CritChance;

    public float ReloadDelay;

    public Transform Firepos;

    public PlayerController pController;

    /// <summary>
    /// When true, the running variant of each shot animation is played.
    /// </summary>
    [HideInInspector]
    public bool Velocity;

    public bool isEqipid;

    [Header("Other")]
    public Animator anim;

    public int AmmoCount;
    public bool isShoot;
    public bool isReload;

    public bool isPlayerWeapon;

    /// <summary>
    /// Seconds left before the next shot is allowed; UpdateManager counts it down, and Shoot and
    /// ReloadWeapon check it.
    /// </summary>
    private float _isTimeShoot;
    /// <summary>
    /// Seconds left in the current reload, also counted down in UpdateManager.
    /// </summary>
    private float _isReloadTime;

    GameObject panelReload;



    /// <summary>
    /// A weapon not marked as equipped adds itself to the GameManager's AllWeapons list when it
    /// wakes.
    /// </summary>
    private void Awake()
    {
        if (!isEqipid)
        {
            FindObjectOfType<GameManager>().AllWeapons.Add(gameObject);

        }
    }

    // Update is called once per frame
    void Update()
    {
        // UpdateManager runs first, so ReloadUpdate sees this frame's lowered reload timer.
        UpdateManager();
        ReloadUpdate();
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Floor")
        {
            // On touching a Floor-tagged collider, the weapon stops moving and its collider
            // becomes a trigger, so it rests where it landed.
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            GetComponent<Collider2D>().isTrigger = true;
        }
    }

    void UpdateManager()
    {
        
        if (_isTimeShoot > 0)
        {
            _isTimeShoot -= Time.deltaTime;
        }

        if (_isReloadTime > 0)
        {
            _isReloadTime -= Time.deltaTime;
        }
        
    }

    public void Shoot()
    {
        // WeaponType 0 does nothing; a type other than 1 or 2 passes the guards but matches no
        // case, so no round is spent.
        if (WeaponType != 0)
        {
            //если патроны в магазине
            if (AmmoCaseCount > 0)
            {
                //если оружие автоматическое
                if (isAvtomatic)
                {
                    //если идёт выстрелы, слежка от спама
                    if (isShoot == false && _isTimeShoot <= 0)
                    {
                        // Automatic weapons leave isShoot false, so a held fire input repeats a
                        // shot every ShootDelay seconds.
                        switch (WeaponType)
                        {
                            case 1: //Pistol

                                if(Velocity == false)
                                {
                                    anim.Play("pistol Shoot");
                                }
                                else
                                {
                                    anim.Play("pistol Shoot run");
                                }

                                AmmoCaseCount -= 1;

                                _isTimeShoot = ShootDelay;
                                break;
                            case 2: //Gun


                                if (Velocity == false)
                                {
                                    anim.Play("avtomat Shoot");
                                }
                                else
                                {
                                    anim.Play("avtomat Shoot run");
                                }

                                AmmoCaseCount -= 1;

                                _isTimeShoot = ShootDelay;

                                break;
                        }
                    }
                }
                else
                {
                    if (isShoot == false && _isTimeShoot <= 0)
                    {
                        switch (WeaponType)
                        {
                            case 1: //Pistol

                                if (Velocity == false)
                                {
                                    anim.Play("pistol Shoot");
                                }
                                else
                                {
                                    anim.Play("pistol Shoot run");
                                }

                                AmmoCaseCount -= 1;

                                _isTimeShoot = ShootDelay;
                                // Setting isShoot blocks further shots until StopShoot clears it,
                                // so a non-automatic weapon fires once per press.
                                isShoot = true;
                                break;
                            case 2: //Gun

                                if (Velocity == false)
                                {
                                    anim.Play("avtomat Shoot");
                                }
                                else
                                {
                                    anim.Play("avtomat Shoot run");
                                }

                                AmmoCaseCount -= 1;

                                _isTimeShoot = ShootDelay;

                                isShoot = true;
                                break;
                        }
                    }
                }
            }
            else
            { //Перезарядка
                // An empty magazine turns the shot into a reload request, which ReloadWeapon may
                // still refuse.
                ReloadWeapon();
            }
        }

    }

    public void StopShoot()
    {
        if(isShoot == true)
        {
            isShoot = false;
        }
    }

    //Перезарядка
    public void ReloadWeapon()
    {
        //Если выстрел ещё не завершён
        if(_isTimeShoot > 0)
        {
            // A reload cannot start while the shot cooldown is running.
            return;
        }

        // With no reserve ammo nothing happens, and the magazine stays empty.
        if(AmmoCount > 0)
        {
            ReloadWeaponCorountine(ReloadDelay);
        }
    }

    void ReloadWeaponCorountine(float timeReload)
    {
        // Repeated calls during a reload are ignored, so the timer is not restarted.
        if(isReload == false)
        {
            anim.Play("Reload");
            isReload = true;

            _isReloadTime = timeReload;
        }
    }

    void ReloadUpdate()
    {

        if (isReload == true)
        {
            if (isPlayerWeapon)
            {
                // Expects the player to have a Canvas child whose second child is the reload
                // panel, with the text three levels under the panel's first child.
                panelReload = pController.transform.Find("Canvas").GetChild(1).gameObject;
                panelReload.SetActive(true);
                panelReload.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = _isReloadTime.ToString("0.0");

                // The fill shrinks from 1 to 0 as the timer runs down: with ReloadDelay 2 and 0.5
                // seconds left, it is 0.25.
                panelReload.transform.GetChild(0).GetComponent<Image>().fillAmount = (1f / ReloadDelay * _isReloadTime);
            }

            if (_isReloadTime <= 0)
            {    //Если в запасе патронов хватает на перезрядку
                // Example with MaxAmmoCase 30, AmmoCaseCount 10 and AmmoCount 50: 20 rounds move
                // out of the reserve, leaving 30 in reserve and 30 in the magazine.
                if (AmmoCount >= MaxAmmoCase)
                {
                    AmmoCount -= (MaxAmmoCase - AmmoCaseCount);

                    AmmoCaseCount = MaxAmmoCase;

                }
                else
                { //Если не хватает патронов на перезарядку

                    // Here the reserve is smaller than a full magazine, so an empty magazine can
                    // take the whole reserve.
                    if (AmmoCaseCount == 0)
                    { //если в магазине нет патронов

                        AmmoCaseCount += AmmoCount;
                        AmmoCount = 0;
                    }
                    else
                    {
                        //Всё равно перезаряжаем если в магазине есть патроны
                        int loaded = Mathf.Min(MaxAmmoCase - AmmoCaseCount, AmmoCount);
                        // Example with MaxAmmoCase 30, AmmoCaseCount 25 and AmmoCount 12: loaded
                        // is min(5, 12) = 5, leaving 7 in reserve and 30 in the magazine.
                        AmmoCount -= loaded;

                        AmmoCaseCount += loaded;
                    }
                }

                // EndReload hides the panel and plays the idle animation for the weapon type.
                EndReload();


                isReload = false;
            }
        }
    }

    //Конец перезарядки
    public void EndReload()
    {
        //Панель перезарядки в плеере
        if(panelReload != null)
        {
            panelReload.SetActive(false);

            panelReload.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = "0";

            // Dropping the reference keeps a later EndReload from touching the panel again.
            panelReload = null;
        }


        isReload = false;

        _isReloadTime = 0;

        //Проигрещь анимацию для выстрела
        switch (WeaponType)
        {
            // Returns the animator to the idle state for a pistol or an automatic; other types
            // keep the reload animation.
            case 1: //Pistol
                anim.Play("pistol");
                break;
            case 2: //Avtomat
                anim.Play("avtomat");
                break;
        }
    }
}
