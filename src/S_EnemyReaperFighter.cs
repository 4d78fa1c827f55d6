/*
 * Drives a flying fighter enemy through docile, alert, chasing, retreating and dead states. Setup
 * reactivates the object and resets every timer and the bomb count, so one instance can be placed
 * again. SwitchState applies per-state resets, and FixedUpdate advances whichever state is
 * current. While alert it drifts to a point above its spawn, then chases the car with forces,
 * drops a limited number of bombs, retreats for a while and returns to chasing.
 */
using UnityEngine;

public class S_EnemyReaperFighter : S_EnemyReaper
{
	private float alertTimer;
	private Vector3 startPosition;
	/// <summary>
	/// Counts down to the next bomb: bombDelay after Setup, and bombDelay + bombCooldown whenever
	/// chasing starts through SwitchState.
	/// </summary>
	private float bombTimer;
	private float retreatingTimer;
	private float passThroughTimer;
	private int remainingBombs;
	//Public variables
	[Tooltip("Delay before this enemy starts chasing the player once it is alert")]
	[Range(0f, 10f)]
	public float alertTime = 2f;
	private float turnRate = 2f;
	[Tooltip("Distance at which the enemy will follow the player")]
	public Vector3 chaseOffset = Vector3.up;
	[Tooltip("Delay before the first weapon is fired upon chasing")]
	public float bombDelay = 2.1f; 
	[Tooltip("How often can a bomb be fired")]
	[Range(1f, 100f)]
	public float bombCooldown = 2f;
	[Tooltip("Direction towards which the enemy will retreat after bombarding")]
	public Vector3 retreatingDirection = Vector3.up;
	[Tooltip("Period of time during which the enemy will circle around before looping in again")]
	[Range(3f, 100f)]
	public float retreatingDuration = 5f;
	[Tooltip("How long it takes this enemy to pass over player")]
	public float passThroughTime = 7f;
	[Tooltip("How many bombs does an enemy use before retreating")]
	public int bombCapacity = 2;

	//Setup
	public override void Setup(Vector3 location, Quaternion rotation)
	{
		//Configure GameObject
		transform.position = location;
		transform.rotation = rotation;
		//Variables
		hitPoints = maxHitPoints;
		gameObject.SetActive(true);
		alertTimer = 0;
		startPosition = location;
		bombTimer = bombDelay;
		retreatingTimer = 0;
		SwitchState(EnemyState.Docile);
		passThroughTimer = 0;
		remainingBombs = bombCapacity;
		type = EnemyType.Fighter;
		S_GameHandler.instance.ShowBar(this);
	}

	private void FixedUpdate()
	{
		switch (state)
		{
		 	case EnemyState.Docile:
				break;
			case EnemyState.Alert:
				alertTimer += Time.fixedDeltaTime;
				if (alertTimer >= alertTime)
				{
					// Assigned directly rather than through SwitchState, so this first chase keeps
					// the bomb timer and count from Setup, and the first bomb comes after
					// bombDelay rather than bombDelay + bombCooldown.
					state = EnemyState.Chasing;
				}
				// Moves a fixed fraction of the remaining gap each step, e.g. with a 0.02 s step,
				// 2% of the way to the hover point above the spawn.
				transform.position = Vector3.Lerp(transform.position, startPosition + chaseOffset, Time.fixedDeltaTime);
				break;
			case EnemyState.Chasing:
				Vector3 direction = rb.velocity;
				if (direction != Vector3.zero)
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), Time.fixedDeltaTime * turnRate);
				if (passThroughTime > 0)
				{
					passThroughTimer += Time.fixedDeltaTime;
					// Pulls toward the car's ground position plus chaseOffset, leads by the car's
					// horizontal speed and half its vertical speed, and adds an x term that runs
					// from -30 at the start of the pass to +10 at its end (-10 halfway).
					rb.AddForce( (Vector3.ProjectOnPlane(S_Car._instance.transform.position, Vector3.up) + chaseOffset - transform.position) + Vector3.ProjectOnPlane(S_Car._instance.Speed, Vector3.up) + (Vector3.up * S_Car._instance.Speed.y / 2) + Vector3.right * (-30 + 40 * (passThroughTimer/passThroughTime)) );
					if (passThroughTimer > passThroughTime)
					{
						SwitchState(EnemyState.Retreating);
					}
				}
				// Once bombTimer drops below zero with no bombs left it stays there, so this branch
				// stops running until entering chasing resets it.
				if (bombTimer >= 0)
				{
					bombTimer -= Time.fixedDeltaTime;
					if (bombTimer <= 0 && remainingBombs > 0)
					{
						remainingBombs--;
						bombTimer = bombCooldown;
						S_GameHandler.instance.LaunchMissile(transform.position, rb.velocity * 0.5f, true, false, BombType.Red, ExplosionType.Medium);
						S_AudioManager.instance.PlayFireEnemy();
					}
					else if (remainingBombs == 0)
					{
						// Reached on the step right after the last bomb, because the timer was
						// just refilled and is still non-negative. With the default values and
						// entry through SwitchState, bombs drop at 4.1 s and 6.1 s and the retreat
						// follows at once, before the 7 s pass-through ends.
						SwitchState(EnemyState.Retreating);
					}
				}
				break;
			case EnemyState.Retreating:
				rb.AddForce(retreatingDirection * 10);
				direction = rb.velocity;
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), Time.fixedDeltaTime * turnRate);
				retreatingTimer += Time.fixedDeltaTime;
				if (retreatingTimer >= retreatingDuration)
				{
					SwitchState(EnemyState.Chasing);
				}
				break;
		}
		// Runs after the switch, so a retreat that ends on this step also eases its z toward the
		// car's z in the same step.
		if (state == EnemyState.Chasing)
		{
			transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, S_Car._instance.transform.position.z), Time.fixedDeltaTime);
		}
	}

	protected override void Die()
	{
		//Destroy
		if (state != EnemyState.Dead)
		{
			S_Car._instance.UnregisterEnemy(this);
			SwitchState(EnemyState.Dead);
		}
	}

	protected override void SwitchState(EnemyState state)
	{
		// The recursive call ends at once because docile skips this check.
		if (state != EnemyState.Docile && S_Car._instance.GetDead())
		{
			SwitchState(EnemyState.Docile);
			return;
		}
		this.state = state;
		switch (state)
		{
			case EnemyState.Docile:
				//Reset Variables
				alertTimer = 0;
				break;
			case EnemyState.Alert:
				alertTimer = 0;
				S_AudioManager.instance.PlayEnemyAggro();
				break;
			case EnemyState.Chasing:
				passThroughTimer = 0;
				remainingBombs = bombCapacity;
				bombTimer = bombDelay + bombCooldown;
				break;
			case EnemyState.Dead:
				//Record event
				if(Social.Active.localUser.authenticated)
					GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_FIGHTER_EVENT_ID", 1);
				//Update Score
				S_GameHandler.instance.EnemyDead(score, type);
				//SFX
				gameObject.SetActive(false);
				S_GameHandler.instance.Explosion(transform.position, transform.up, 0.5f, ExplosionType.Small, true);
				break;
			case EnemyState.Retreating:
				retreatingTimer = 0;
				break;
		}
	}

	protected override void OnCollisionEnter(Collision collision)
	{
		// Contact hurts the car by 1 only while alert or chasing.
		if (state == EnemyState.Chasing || state == EnemyState.Alert)
		{
			if (collision.collider.transform.root.tag == "Player")
			{
				S_Car._instance.Damage(1f);
			}
		}
	}

	public void UpdateCollisionRadius()
	{
		// Radius is 1.2 times the sum of the absolute local y and z offsets, e.g. y = 3, z = 4
		// gives 8.4.
		GetComponent<SphereCollider>().radius = (Mathf.Abs(transform.localPosition.y) + Mathf.Abs(transform.localPosition.z)) * 1.2f;
	}
}
