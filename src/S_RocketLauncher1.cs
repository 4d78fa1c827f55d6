/*
 * Launches one red rocket per Fire call while missiles remain, aimed by S_Car's correction of the
 * launch direction, and regenerates one missile every Cooldown seconds in Update until
 * missilesCapacity is reached. Nothing limits how quickly successive Fire calls spend the
 * missiles.
 */
using UnityEngine;

/**
 * Weapon that launches rockets when fired and has ammo capacity
 **/
public class S_RocketLauncher1 : S_Weapon
{
    public GameObject launchTransform;

    [Tooltip("How long does it take for the weapon to recharge")]
    [Range(0.1f, 20f)]
    public float Cooldown = 2f;
    public int missilesCapacity = 1;

    private int currentMissiles;
    private float cooldownTimer = 0;

    public override void Fire()
    {
        if (currentMissiles > 0)
        {
            //Apply cooldown
            if (cooldownTimer <= 0)
            {
                cooldownTimer = Cooldown;
            }
            //Reduce missiles
            currentMissiles--;
            //Launch missile
            S_GameHandler.instance.LaunchMissile(launchTransform.transform.position, 
                S_Car._instance.CorrectEnemyDirectionWithVelocity(launchTransform.transform.position, launchTransform.transform.up, 25f, 45f), 
                false, true, BombType.RedRocket, ExplosionType.Small);
            //Play sound
            S_AudioManager.instance.PlayFireRockets();
        }
    }

    public override void Start()
    {
        currentMissiles = missilesCapacity;
        if (owner != null)
        {
            owner.SetWeapon(this);
        }
    }

    private void Update()
    {
        //Reduce cooldown and generate more ammo when timer ends
        if (cooldownTimer > 0)
        {
            cooldownTimer -= Time.deltaTime;
            if (cooldownTimer <= 0)
            {
                if (currentMissiles < missilesCapacity)
                {
                    currentMissiles++;
                    // Each further missile takes another full Cooldown, so with capacity 3 and the
                    // default Cooldown an empty launcher refills 3 × 2 = 6 s after the timer
                    // starts.
                    if (currentMissiles < missilesCapacity)
                    {
                        cooldownTimer = Cooldown;
                    }
                    else
                    {
                        cooldownTimer = 0;
                    }
                }
            }
        }
    }

    //Get how much ammo is left
    public override string GetCurrentString()
    {
        return "MISSILES : " + currentMissiles;
    }

    //Get the ratio used to update the no-longer-used capacity UI
    public override float GetCurrentRatio()
    {
        // Spent share including reload progress: with capacity 2, one missile and cooldownTimer at
        // 0.5 of 2, this gives 1 - (0.5 + 0.75 / 2) = 0.125; a full launcher gives 0.
        return 1 - (((float) currentMissiles / missilesCapacity) + ((currentMissiles == missilesCapacity) ? 0 : ((( 1 - (cooldownTimer / Cooldown)) / missilesCapacity))));
    }

    public override int GetMaxAmmo()
    {
        return missilesCapacity;
    }
}
