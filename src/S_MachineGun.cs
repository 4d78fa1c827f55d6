/*
 * Fires a bullet through S_GameHandler on each Fire call that has ammo and whose rate-of-fire
 * timer has run out, and reloads in Update. Every call with ammo resets cooldownTimer, so
 * reloading waits until Cooldown seconds pass without firing, then adds one round and one more
 * every RateOfFire seconds until ammoCapacity is reached.
 */
using UnityEngine;

/**
 * Weapon with ammo and semi-automatic behaviour
 **/
public class S_MachineGun : S_Weapon
{
    public GameObject launchTransform;
    public ParticleSystem gunfireOriginSystem;

    [Tooltip("How long does it take for the weapon to recharge")]
    [Range(0.1f, 20f)]
    public float Cooldown = 2f;
    public float RateOfFire = 0.1f;
    public int ammoCapacity = 30;
    public float damage = 0.2f;

    private int currentAmmo;
    private float cooldownTimer = 0;
    private float rateOfFireCD;

    /**
     * Blocks and decreases time between bullets
     **/
    public override void Fire()
    {
        if (currentAmmo > 0)
        {
            // Set even when the rate timer blocks the shot, so holding fire keeps postponing the
            // reload.
            cooldownTimer = Cooldown;
            if (rateOfFireCD <= 0)
            {
                rateOfFireCD = RateOfFire;
                currentAmmo--;
                gunfireOriginSystem.Play();
                S_GameHandler.instance.ShootBullet(launchTransform.transform.position, launchTransform.transform.up, true, damage);
                S_AudioManager.instance.PlayMachineGunSound();
            }
        }
    }

    public override void StopFire()
    {
        S_AudioManager.instance.StopMachineGunSound();
    }

    public override void Start()
    {
        currentAmmo = ammoCapacity;
        if (owner != null)
        {
            owner.SetWeapon(this);
        }
    }

    private void Update()
    {
        //If on cooldown, decrese it
        if (cooldownTimer > 0)
        {
            cooldownTimer -= Time.deltaTime;
            if (cooldownTimer <= 0)
            {
                // With the default values an empty gun gets its first round 2 s after the last
                // firing call and then one every 0.1 s, so it is full after 2 + 29 × 0.1 = 4.9 s.
                if (currentAmmo < ammoCapacity)
                {
                    currentAmmo++;
                    if (currentAmmo < ammoCapacity)
                    {
                        cooldownTimer = RateOfFire;
                    }
                    else
                    {
                        cooldownTimer = 0;
                    }
                }
            }
        }
        if (rateOfFireCD > 0)
        {
            rateOfFireCD -= Time.deltaTime;
        }
    }

    public override string GetCurrentString()
    {
        return "ROUNDS : " + currentAmmo;
    }

    public override float GetCurrentRatio()
    {
        // Spent share of the magazine: 0 when full, 1 when empty, 0.5 at 15 of 30 rounds; the
        // float cast avoids integer division.
        return 1 - ((float)currentAmmo / ammoCapacity);
    }

    public override int GetMaxAmmo()
    {
        return ammoCapacity;
    }
}
