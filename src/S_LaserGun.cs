using UnityEngine;

/**
 * Class for secondary weapon that shoots a laser and has a charged and cooldown capacity
 **/
public class S_LaserGun : S_Weapon
{
    public Transform launchTransform;
    public ParticleSystem gunfireOriginSystem;
    public ParticleSystem gunfireTargetSystem;

    private bool firing = false;

    [Tooltip("How long does it take for the weapon to recharge")]
    [Range(0.1f, 20f)]
    public float Cooldown = 2f;
    public float capacity = 1f;
    public float damagePerSecond = 5f;

    public float range = 17f;

    private float currentAmmo;
    private float cooldownTimer = 0;

    /// <summary>
    /// Starts a burst only from a full charge; a partly recharged laser does nothing when fired.
    /// </summary>
    public override void Fire()
    {
        if (currentAmmo >= capacity)//If full capacity
        {
            //Start firing
            firing = true;
            //Turn on origin system
            gunfireOriginSystem.Play();
            //Play start sound
            S_AudioManager.instance.PlayLaserStart();
        }
    }

    //Initialization
    public override void Start()
    {
        // Starts full so the first shot is available at once.
        currentAmmo = capacity;
        gunfireOriginSystem.Stop();
        //Register this as a weapon in its carHandler
        if (owner != null)
        {
            owner.SetWeapon(this);
        }
    }

    private void Update()
    {
        if (firing)
        {
            if (currentAmmo > 0)//If there is ammo left, fire ray at destination
            {
                // Damage is per second, and the ray is cast every frame while firing.
                S_GameHandler.instance.ShootRay(launchTransform.position, 0.5f, range, launchTransform.up, true, damagePerSecond, this);
                //Reduce ammo
                currentAmmo -= Time.deltaTime;
                //Reset cooldown
                cooldownTimer = Cooldown;
                //Play end sound when little ammo is left
                if (currentAmmo <= 0.27f * capacity)
                {
                    S_AudioManager.instance.PlayLaserEnd();
                }
                //Deactivate if 0
                if (currentAmmo <= 0)
                {
                    currentAmmo = 0;
                    firing = false;
                    //Turn off
                    gunfireOriginSystem.Stop();
                }
            }
        }
        else//Idle
        {
            //Turn off target particle system if playing
            UpdateTargetSystem(transform.position, false);
            //If cooldown active, reduce it over time
            if (cooldownTimer > 0)
            {
                cooldownTimer -= Time.deltaTime;
                if (cooldownTimer <= 0)
                {
                    cooldownTimer = 0;
                }
            }
            else//If no cooldown, recharge ammo
            {
                //If ammo not full, recharge it
                if (currentAmmo < capacity)
                {
                    currentAmmo += Time.deltaTime;
                    if (currentAmmo > capacity)
                    {
                        currentAmmo = capacity;
                    }
                }
            }
        }
    }

    /**
     * Update the collission point system for the laser ray
     **/
    public void UpdateTargetSystem(Vector3 position, bool active)
    {
        //Align target system
        gunfireTargetSystem.transform.position = position;
        //Turn on system if not playing
        if (active)
        {
            if (!gunfireTargetSystem.isPlaying)
            {
                gunfireTargetSystem.Play();
            }
        }
        else//Turn off if turned on
        {
            if (gunfireTargetSystem.isPlaying)
            {
                gunfireTargetSystem.Stop();
            }
        }
    }

    //Used to update secondary weapon UI
    public override string GetCurrentString()
    {
        // The share of capacity, 0–100%.
        return "LASER : " + (currentAmmo / capacity * 100).ToString("F2") + "%";
    }

    //Gets the ratio of how much ammo has been left to use
    public override float GetCurrentRatio()
    {
        // 0 when full and 1 when empty, the reverse of the fill level.
        return 1 - (currentAmmo / capacity);
    }

    public override int GetMaxAmmo()
    {
        return Mathf.CeilToInt(capacity);//Convert laser modulus to int for ammo capacity counter
    }
}
