/*
 * Drives a turret weapon that turns toward the car's closest enemy and fires bullets through
 * S_GameHandler when that enemy is within range. It reloads its magazine one round at a time once
 * firing stops. Nothing runs while the car is dead.
 */
using UnityEngine;

public class S_AutoTurret : S_Weapon
{
    [Tooltip("How long does it take for the weapon to recharge"), Range(0.1f, 20)]
    public float Cooldown = 2.0f;

    public float RateOfFire = 0.1f;
    public int ammoCapacity = 30;
    public float damage = 0.2f;

    public float range = 20.0f;

    private int currentAmmo;

    public GameObject launchTransform;

    public ParticleSystem gunfireOriginSystem;

    float cooldownTimer;
    float rateOfFireCD;
    private Quaternion startLookDir;

    public override void Fire()
    {
        if (currentAmmo > 0)
        {
            // Every call restarts the reload delay, even one held back by the rate-of-fire timer,
            // so reloading begins only Cooldown seconds after the turret last tried to fire.
            cooldownTimer = Cooldown;
            if (rateOfFireCD <= 0)
            {
                rateOfFireCD = RateOfFire;
                currentAmmo -= 1;
                gunfireOriginSystem.Play();
                S_GameHandler.instance.ShootBullet(launchTransform.transform.position, launchTransform.transform.up, true, damage);
            }
        }
    }

    public override void Start()
    {
        base.Start();
        currentAmmo = ammoCapacity;
        startLookDir = transform.localRotation;
    }

    void Update()
    {
        if (!S_Car._instance.GetDead())
        {
            if (cooldownTimer > 0)
            {
                cooldownTimer -= Time.deltaTime;
                // After the delay, one round returns every RateOfFire seconds; with the defaults
                // an empty magazine refills after 2 + 29 × 0.1 = 4.9 seconds.
                if (cooldownTimer <= 0 && currentAmmo < ammoCapacity)
                {
                    //+ 1 round
                    currentAmmo += 1;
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

            if (rateOfFireCD > 0)
            {
                rateOfFireCD -= Time.deltaTime;
            }

            //rotate towards closest enemy
            S_EnemyReaper reaper = S_Car._instance.GetClosestEnemy();
            if (reaper != null)
            {
                Vector3 dirToTarget = reaper.transform.position - transform.position;
                Quaternion lookDir = Quaternion.LookRotation(dirToTarget);

                // Turns 5 × deltaTime of the way toward the target each frame and can fire before
                // fully facing it, since shots leave along the launch transform's up axis. The
                // range test compares squared lengths, so the default range of 20 means under 400.
                transform.rotation = Quaternion.Lerp(transform.rotation, lookDir, Time.deltaTime * 5);
                //check if the reaper is close enough
                if (dirToTarget.sqrMagnitude < range * range)
                {
                    //fire
                    Fire();
                }
            }
            else
            {
                //rotate to default direction
                transform.localRotation = Quaternion.Lerp(transform.localRotation, startLookDir, Time.deltaTime * 5);
            }
        }
    }

    public override string GetCurrentString()
    {
        return "ROUNDS : " + currentAmmo;
    }

    public override float GetCurrentRatio()
    {
        // Returns 0 when the magazine is full and 1 when it is empty; for example, 15 of 30 rounds
        // gives 0.5. The float cast avoids integer division.
        return 1 - ((float)currentAmmo / ammoCapacity);
    }

    public override int GetMaxAmmo()
    {
        return ammoCapacity;
    }
}
