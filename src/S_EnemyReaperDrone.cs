/*
 * Drone enemy that becomes Alert when a living player's root enters its trigger while it is
 * Docile; it then shows tutorial 4 and registers itself with the car. After alertTime of drifting
 * toward startPosition plus chaseOffset, it chases the car and drops a single bomb once bombDelay
 * has elapsed. It then retreats along retreatingDirection and, after retreatingDuration,
 * unregisters and deactivates without reporting a kill. Die leads to Dead, which reports score,
 * counts the event for a signed-in user and explodes. While the car is dead, SwitchState turns any
 * non-Docile request into Docile.
 */
using UnityEngine;
using GooglePlayGames;

public class S_EnemyReaperDrone : S_EnemyReaper 
{
	[Tooltip("Delay before this enemy starts chasing the player once it is alert")]
	[Range(0f, 10f)]
	public float alertTime = 1f;

	[Tooltip("Delay before the first weapon is fired upon chasing")]
	public float bombDelay;

	[Tooltip("Distance at which the enemy will follow the player")]
	public Vector3 chaseOffset = Vector3.up;

	[Tooltip("Direction towards which the enemy will retreat after bombarding")]
	public Vector3 retreatingDirection = Vector3.up;

	[Tooltip("Period of time during which the enemy will circle around before looping in again")]
	[Range(3f, 100f)]
	public float retreatingDuration = 4f;

	private float alertTimer;
	private Vector3 startPosition;
	private float bombTimer;

	private float retreatingTimer;
	

	float turnRate = 2f;

	/*Instantiation method specific to this enemy*/
	public override void Setup(Vector3 location, Quaternion rotation)
	{
		transform.position = location;
		transform.rotation = rotation;

		hitPoints = maxHitPoints;

		gameObject.SetActive(true);
		alertTimer = 0f;
		startPosition = location;
		bombTimer = bombDelay;
		retreatingTimer = 0f;
		SwitchState(EnemyState.Docile);

		type = EnemyType.Drone;
		S_GameHandler.instance.ShowBar(this);
	}

	private void FixedUpdate()
	{
		switch(state)
		{
			case EnemyState.Docile:
			break;

			case EnemyState.Alert:
				alertTimer += Time.fixedDeltaTime;
				if(alertTimer >= alertTime)
				{
					state = EnemyState.Chasing;
				}
				transform.position = Vector3.Lerp(transform.position, startPosition + chaseOffset, Time.fixedDeltaTime);
			break;

			case EnemyState.Chasing:
				{
					Vector3 lookDir = S_Car._instance.transform.position - transform.position;
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(lookDir), Time.fixedDeltaTime * turnRate);
	
					// Pushes toward the car's ground position raised by chaseOffset, led by the
					// car's horizontal Speed and half its vertical Speed; the force grows with
					// distance from that point.
					rb.AddForce(Vector3.ProjectOnPlane(S_Car._instance.transform.position, Vector3.up) + chaseOffset - transform.position + 
					Vector3.ProjectOnPlane(S_Car._instance.Speed, Vector3.up) + Vector3.up * S_Car._instance.Speed.y/2f);

					// A bombDelay of 0 drops the bomb on the first chasing step.
					if(bombTimer >= 0f)
					{
						bombTimer -= Time.fixedDeltaTime;
						if(bombTimer <= 0f)
						{
							// Passes half of the vector from the drone to the car's position plus
							// its Speed, where the bomber passes the full vector.
							S_GameHandler.instance.LaunchMissile(transform.position, (S_Car._instance.transform.position - transform.position + S_Car._instance.Speed)/2f, true, false, BombType.Red, ExplosionType.Small);
							// Retreating follows the single bomb and ends in deactivation, so each
							// chase drops one bomb.
							SwitchState(EnemyState.Retreating);
							S_AudioManager.instance.PlayFireEnemy();
						}
					}
				}
			break;

			case EnemyState.Retreating:
				{
					rb.AddForce(retreatingDirection * 10);
					
					Vector3 lookDir = rb.velocity;
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(lookDir), Time.fixedDeltaTime * turnRate);

					retreatingTimer += Time.fixedDeltaTime;
					if(retreatingTimer >= retreatingDuration)
					{
						// The drone leaves by unregistering and hiding, skipping Dead, so no score
						// or explosion is produced.
						S_Car._instance.UnregisterEnemy(this);
						gameObject.SetActive(false);
					}
				}
			break;

			
		}

		// While chasing, the drone eases toward the car's z by a fixedDeltaTime fraction each
		// step.
		if(state == EnemyState.Chasing)
			transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, S_Car._instance.transform.position.z), Time.fixedDeltaTime);
		
	}

	protected override void Die()
	{
		if(state != EnemyState.Dead)
		{
			S_Car._instance.UnregisterEnemy(this);
			SwitchState(EnemyState.Dead);
		}
	}

	protected override void SwitchState(EnemyState state)
	{
		// A dead car pins the drone to Docile; the Docile request skips this check, so recursion
		// stops after one call.
		if(state != EnemyState.Docile && S_Car._instance.GetDead())
		{
			SwitchState(EnemyState.Docile);
			return;
		}
		this.state = state;

		switch(state)
		{
			case EnemyState.Docile:
			alertTimer = 0f;
			break;

			case EnemyState.Alert:
			alertTimer = 0f;
			S_AudioManager.instance.PlayEnemyAggro();
			break;

			case EnemyState.Dead:
			if(Social.Active.localUser.authenticated)
			{
				PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_DRONE_EVENT_ID", 1);
			}
			S_GameHandler.instance.EnemyDead(score, type);
			gameObject.SetActive(false);
			S_GameHandler.instance.Explosion(transform.position, transform.up, 0.5f, ExplosionType.Small, true);
			break;

			case EnemyState.Retreating:
			retreatingTimer = 0f;
			break;
		}
	}

	protected override void OnCollisionEnter(Collision collision)
	{
		if(state == EnemyState.Chasing || state == EnemyState.Alert)
		{
			if(collision.collider.transform.root.tag == "Player")
			{
				S_Car._instance.Damage(1f);
			}
		}
	}

	public void UpdateCollisionRadius()
	{
		// The radius is 1.2 times (|local y| + |local z|): y 1 and z 1.5 give 3.
		GetComponent<SphereCollider>().radius = (Mathf.Abs(transform.localPosition.y) + Mathf.Abs(transform.localPosition.z)) * 1.2f;
	}

	protected override void OnTriggerEnter(Collider other)
	{
		// Only a Docile drone reacts, so the tutorial and registration happen once until it is
		// Docile again.
		if(state == EnemyState.Docile)
		{
			if(other.transform.root.tag == "Player" && !S_Car._instance.GetDead())
			{
				S_TutorialCanvas.instance.ShowTutorial(4);
				SwitchState(EnemyState.Alert);
				S_Car._instance.RegisterEnemy(this);
			}
		}
	}

	
}
