/*
 * Base enemy with hit points and a state field. It starts Docile and becomes Alert when a
 * Player-rooted collider enters its trigger. Hard collisions then reduce its HP through Damage.
 * Die reports the score to the game handler, unregisters from the car and disables the object ten
 * seconds later. Setup works only on inactive objects, which lets disabled enemies be placed
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_EnemyReaper : MonoBehaviour
{
    public string bossName;
    protected Rigidbody rb;
   
    public float maxHitPoints = 1f;
    public int score = 10;

    public EnemyState state;
    
    protected bool queeDeath;
    protected float hitPoints;
    public Vector3 hpBarOffset = Vector3.down;

    public Vector3 spawnOffset;

    protected EnemyType type;
    private void Awake()
    {
        rb = GetComponent<Rigidbody>();

    }
    private void Update()
    {
        
    }


    /// <summary>
    /// Calls on an active enemy are ignored. Otherwise HP is reset to the maximum and a health bar
    /// is requested.
    /// </summary>
    public virtual void Setup(Vector3 location, Quaternion rotation)
    {
        if (!gameObject.activeSelf)
        {
            transform.position = location;
            transform.rotation = rotation;
            hitPoints = maxHitPoints;
            gameObject.SetActive(true);
            SwitchState(EnemyState.Docile);
            S_GameHandler.instance.ShowBar(this);
        }
    }

    protected virtual void Die()
    {
        // The Dead check makes repeated calls do nothing, so the score is reported only once.
        if (state != EnemyState.Dead)
        {
            S_GameHandler.instance.EnemyDead(score, type);
            S_Car._instance.UnregisterEnemy(this);
            StartCoroutine(Deactivate());
            SwitchState(EnemyState.Dead);
        }

    }
    IEnumerator Deactivate()
    {
        // The body stays active for ten seconds after death before it is disabled.
        yield return new WaitForSeconds(10);
        gameObject.SetActive(false);
    }



    protected virtual void OnTriggerEnter(Collider other)
    {
        // Only a Docile enemy reacts, only to objects whose root is tagged Player, and only while
        // the car is alive.
        if (state == EnemyState.Docile &&
            other.transform.root.tag == "Player" &&
            !S_Car._instance.GetDead())
        {
            SwitchState(EnemyState.Alert);
            S_Car._instance.RegisterEnemy(this);
        }
    }


    public virtual void Damage(float amount)
    {
        // Damage equal to or above the remaining HP sets HP to zero and kills: with 1 HP, a damage
        // of 1 calls Die.
        if (amount < hitPoints)
        {
            hitPoints -= amount;
        }
        else
        {
            hitPoints = 0;
            Die();
        }

    }

    protected virtual void SwitchState(EnemyState state)
    {

        this.state = state;

    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        // Docile enemies take no collision damage.
        if (state != EnemyState.Docile)
        {
            float magnitude = collision.impulse.magnitude;

            // Impulses above 10 deal a tenth of their size, so an impulse of 25 deals 2.5 damage.
            if (magnitude > 10f)
            {
                Damage(magnitude / 10);
            }
        }

    }

    public void Retreat()
    {
        SwitchState(EnemyState.Retreating);
    }


    public float GetHPRatio()
    {
        // The divisor is at least 1, so a maxHitPoints of 0.5 gives a ratio of 0.5 at full health.
        return hitPoints / Mathf.Max(maxHitPoints, 1);
    }

    public bool GetAlive()
    {
        // Every state except Dead, Retreating included, counts as alive.
        return state != EnemyState.Dead;
    }
}
