using UnityEngine;
using UnityEngine.SocialPlatforms;

/**
 * Mine released by S_EnemyMiner
 **/
public class S_Mine : S_EnemyReaper
{
    private bool exploded = false;

    /// <summary>
    /// Left empty on purpose, so the base-class Start is hidden.
    /// </summary>
    void Start()
    {
        
    }

    /**
     * Special setup because things destructinble by their nature don't disable
     **/
    public override void Setup(Vector3 location, Quaternion rotation)
    {
        exploded = false;
        hitPoints = maxHitPoints;
        //If parent has destructible tag change its position and rotation
        if (transform.parent.tag == "Destructible")
        {
            if (!transform.parent.gameObject.activeSelf)
            {
                transform.parent.position = location;
                transform.parent.rotation = rotation;
                transform.parent.gameObject.SetActive(true);
            }
        }
        else//if not assume that this gameObject is in charge of respawning
        {
            if (!gameObject.activeSelf)
            {
                transform.position = location;
                transform.rotation = rotation;
                gameObject.SetActive(true);
            }
        }
    }

    /**
     * Tracks if the player is too far away to keep in memory
     **/
    void Update()
    {
        //Determine how close the player has to be longer than we keep them in memory
        if (Vector3.ProjectOnPlane(S_Car._instance.transform.position - transform.position, Vector3.up).x > 30)
        {
            //We use the reduced version here because this mine isn't processed, but will still be on the list
            S_Car._instance.UnregisterEnemy(this);
            gameObject.SetActive(false);
        }
    }

    /**
    * Blow up the mine when it collides with the player
    **/
    protected override void OnCollisionEnter(Collision collision)
    {
        //Destroy mine if colliding with the player
        if (collision.collider.transform.root.tag == "Player")
        {
            Die();
        }
    }

    public override void Damage(float amount)
    {
        if (gameObject.activeSelf && !exploded)
        {
            // A hit equal to the remaining hit points also counts as lethal.
            if (amount < hitPoints)
            {
                hitPoints -= amount;
            }
            else
            {
                // exploded is set before Die so Die skips its larger Medium explosion and only the
                // Small one plays.
                exploded = true;
                S_GameHandler.instance.Explosion(transform.position, transform.up, 0.5f, ExplosionType.Small, true);
                hitPoints = 0;
                Die();
            }
        }
    }

    protected override void Die()
    {
        // The activeSelf guard keeps a second Die call from scoring the kill again.
        if (gameObject.activeSelf)
        {
            if (!exploded)
            {
                S_GameHandler.instance.Explosion(transform.position, transform.up, 1f, ExplosionType.Medium, false);
                exploded = true;
            }
            if (Social.Active.localUser.authenticated)
            {
                // The event only counts when signed in, and "YOUR_MINE_EVENT_ID" is used as
                // written.
                GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent(
                    "YOUR_MINE_EVENT_ID", 1u);
            }
            S_GameHandler.instance.EnemyDead(score, type);
            //We use the reduced version here because this ship isn't processed, but will still be on the list
            S_Car._instance.UnregisterEnemy(this);
            if (transform.parent.tag == "Destructible")
            {
                transform.parent.gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    /**
     * Register this mine with the player when the player comes near
     **/
    protected override void OnTriggerEnter(Collider other)
    {
        //If idle and the living player entered, register as an enemy
        if (state == EnemyState.Docile && other.transform.root.tag == "Player" && !S_Car._instance.GetDead())
        {
            S_Car._instance.RegisterEnemy(this);
        }
    }
}
