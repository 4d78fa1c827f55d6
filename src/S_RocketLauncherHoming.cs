/*
 * Fires homing green rockets: each Fire call with missiles left and an expired rate timer hides
 * one visual mesh, launches a rocket upward and hands it a random active enemy from S_Car to
 * follow after a one-second delay. Update reloads like the machine gun, with Cooldown seconds of
 * no firing before the first missile and RateOfFire seconds between the rest, showing each mesh
 * again as its missile returns.
 */
using UnityEngine;

/**
 * Launch homing missiles if ready
 **/
public class S_RocketLauncherHoming : S_Weapon
{
    public GameObject launchTransform;

    [Tooltip("How long does it take for the weapon to recharge")]
    [Range(0.1f, 20f)]
    public float Cooldown = 5f;
    public int bombsCapacity = 3;
    public float RateOfFire = 0.5f;

    /// <summary>
    /// Needs at least bombsCapacity entries; entry i shows whether missile i + 1 is loaded.
    /// </summary>
    public GameObject[] visualMesh;

    private int currentMissiles;
    private float cooldownTimer = 0;
    private float rateOfFireCD;

    /**
    * Blocks and decreases time between missiles
    **/
    public override void Fire()
    {
        if (currentMissiles > 0)
        {
            cooldownTimer = Cooldown;
            if (rateOfFireCD <= 0)
            {
                rateOfFireCD = RateOfFire;
                currentMissiles--;
                // After the decrement, currentMissiles is the index of the last loaded mesh, so
                // the meshes empty from the end and refill in the same order.
                visualMesh[currentMissiles].SetActive(false);
                S_Rocket rocket = S_GameHandler.instance.LaunchMissile(launchTransform.transform.position,
                    launchTransform.transform.up * 10f, true, true, BombType.GreenRocket, ExplosionType.Tiny);
                S_EnemyReaper target = S_Car._instance.FindRandomActiveEnemy();
                if (rocket != null)
                {
                    if (target != null)
                    {
                        rocket.FollowTarget(target.GetComponent<Rigidbody>(), 1f);
                    }
                    else
                    {
                        // With no target the rocket still falls under gravity for 1 s, then flies
                        // straight without steering.
                        rocket.FollowTarget(null, 1f);
                    }

                    S_AudioManager.instance.PlayFireHoming();
                }
            }
        }
    }

    public override void Start()
    {
        currentMissiles = bombsCapacity;
        if (owner != null)
        {
            owner.SetWeapon(this);
        }
    }

    private void Update()
    {
        if (cooldownTimer > 0)
        {
            cooldownTimer -= Time.deltaTime;
            if (cooldownTimer <= 0)
            {
                if (currentMissiles < bombsCapacity)
                {
                    visualMesh[currentMissiles].SetActive(true);
                    currentMissiles++;
                    if (currentMissiles < bombsCapacity)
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
        return "MISSILES : " + currentMissiles;
    }

    public override float GetCurrentRatio()
    {
        // Example: capacity 3, one missile and cooldownTimer at 2.5 of 5 give 1 - (1/3 + 0.5/3) =
        // 0.5.
        return 1 - (((float)currentMissiles / bombsCapacity) + ((currentMissiles == bombsCapacity) ? 0 : (((1 - (cooldownTimer / Cooldown)) / bombsCapacity))));
    }

    public override int GetMaxAmmo()
    {
        return bombsCapacity;
    }
}
