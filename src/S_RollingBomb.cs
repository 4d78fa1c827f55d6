/*
 * Holds a small stock of bombs, launches them through the game handler, and refills them one at a
 * time. Fire spends a bomb only when stock remains and the short gap between shots has run out.
 * Any call to Fire with stock left restarts the refill timer at Cooldown. Update counts both
 * timers down. When the refill timer expires it adds one bomb, and if more are missing it restarts
 * at RateOfFire rather than Cooldown. Start fills the stock and registers with owner when one is
 * set.
 */
using UnityEngine;

public class S_RollingBomb : S_Weapon 
{

    public GameObject launchTransform;						//point from which launch the missiles
    public ParticleSystem gunfireOriginSystem;

    [Tooltip("How long does it take for the weapon to recharge")]
    [Range(0.1f, 20f)]
    public float Cooldown = 2f;
    public int bombsCapacity = 3;
    public float RateOfFire = 0.1f;
    private int currentMissiles;
    private float cooldownTimer;
    private float rateOfFireCD;


    #region Weapon Overrides
    public override void Fire()
    {
        if(currentMissiles > 0)
        {
            // This runs even when the gap between shots blocks the launch, so holding fire keeps
            // pushing the next refill back to a full Cooldown.
            cooldownTimer = Cooldown;

            if(rateOfFireCD <= 0)
            {
                rateOfFireCD = RateOfFire;
                currentMissiles--;
                gunfireOriginSystem.Play();
                // Launch velocity is 10 units along the launch point's up axis plus the car's
                // Speed vector, so the bomb carries the car's motion.
                S_GameHandler.instance.LaunchMissile(launchTransform.transform.position,
                                                    (launchTransform.transform.up * 10f) + S_Car._instance.Speed, true, true,
                                                     BombType.Oval, ExplosionType.Medium);

                S_AudioManager.instance.PlayRollingBomb();
            }
        }
    }

    public override void Start ()
	{
        currentMissiles = bombsCapacity;
        
        if (owner != null)
        {
            owner.SetWeapon(this);
        }
	}
    #endregion

    #region Monobehaviour Functions

    private void Update()
    {
        if (cooldownTimer > 0)
        {
            cooldownTimer -= Time.deltaTime;

            // The stock check stops an expiring timer from adding a bomb past bombsCapacity.
            if ((cooldownTimer <= 0) && (currentMissiles < bombsCapacity))
            {
                currentMissiles++;

                //If there are missiles to recharge then restart the cooldown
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

        if (rateOfFireCD > 0)
        {
            rateOfFireCD -= Time.deltaTime;
        }
    }

    #endregion


    #region GUI

    public override string GetCurrentString()
    {
        return "ROUND SHOTS : " + currentMissiles;
    }

    public override float GetCurrentRatio()
    {
        // Example: capacity 3, one bomb, Cooldown 2, cooldownTimer 0.5 gives 1/3 + (1 - 0.25)/3 ≈
        // 0.583, so the ratio is ≈ 0.417; at full stock it is 0.
        return 1-((float)currentMissiles / bombsCapacity + (currentMissiles == bombsCapacity ? 0 : (1 - (cooldownTimer / Cooldown)) / bombsCapacity));
    }

    public override int GetMaxAmmo()
    {
        return bombsCapacity;
    }
    #endregion
}
