/*
 * Flying bomber that, once Alert, shows the boss bar and drifts toward startPosition plus
 * chaseOffset. After alertTime it chases the car: it turns to face the car, is pushed toward a
 * point offset from and ahead of it, and fires up to bombCapacity rockets bombCooldown apart. It
 * then retreats along retreatingDirection for retreatingDuration before chasing again. Any
 * non-Docile request to SwitchState while the car is dead becomes Docile. Alert sets the state
 * directly rather than through SwitchState, so the first chase uses the bombDelay and capacity
 * stored by Setup, while later chases wait bombDelay plus bombCooldown.
 */
using UnityEngine;
using GooglePlayGames;

public class S_EnemyReaperBomber : S_EnemyReaper 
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

	[Tooltip("How often can a bomb be fired")]
	[Range(1f, 100f)]
	public float bombCooldown = 2f;

	[Tooltip("How many bombs does an enemy use before retreating")]
	public int bombCapacity = 2;

	private float alertTimer;
	private Vector3 startPosition;
	private float bombTimer;

	private float retreatingTimer;
	

	/// <summary>
	/// Scales fixedDeltaTime into the rotation lerp fraction: at 0.02 s steps each step covers 4%
	/// of the remaining turn.
	/// </summary>
	float turnRate = 2f;

	private int remainingBombs;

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

		remainingBombs = bombCapacity;

		type = EnemyType.Bomber;
		S_GameHandler.instance.ShowBar(this);
	}

	private void FixedUpdate()
	{
		switch(state)
		{
			case EnemyState.Docile:
			break;

			case EnemyState.Alert:
				S_GameHandler.instance.SetupBossBar(this);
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
	
					// Pull toward the car's ground position raised by chaseOffset, led by the
					// car's horizontal Speed plus half its vertical Speed. For example, a bomber
					// at (0,5,0) and a car at (10,2,0) with Speed (4,1,0) and chaseOffset (0,5,0)
					// give a force of (14,0.5,0).
					rb.AddForce(Vector3.ProjectOnPlane(S_Car._instance.transform.position, Vector3.up) + chaseOffset - transform.position + 
					Vector3.ProjectOnPlane(S_Car._instance.Speed, Vector3.up) + Vector3.up * S_Car._instance.Speed.y/2f);

					if(bombTimer >= 0f)
					{
						bombTimer -= Time.fixedDeltaTime;
						// With bombDelay 0.5, bombCooldown 2 and capacity 2, rockets fire at 0.5 s
						// and 2.5 s into the first chase, and the very next step finds no bombs
						// left and switches to Retreating.
						if(bombTimer <= 0f && remainingBombs > 0)
						{
							remainingBombs--;
							bombTimer = bombCooldown; 
							// Aims at the car's position plus its Speed vector rather than at
							// where the car is now.
							S_GameHandler.instance.LaunchMissile(transform.position, S_Car._instance.transform.position - transform.position + S_Car._instance.Speed, false, false, BombType.RedRocket, ExplosionType.Small);
							S_AudioManager.instance.PlayFireEnemy();
						}
						else if(remainingBombs == 0)
						{
							SwitchState(EnemyState.Retreating);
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
						SwitchState(EnemyState.Chasing);
					}
				}
			break;
		}

		// Each chasing step closes a fixedDeltaTime fraction of the z gap to the car, which is 2%
		// at 0.02 s steps.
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
		// The Docile request skips this check, so the redirect recurses at most once.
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

			case EnemyState.Chasing:
				remainingBombs = bombCapacity;
				bombTimer = bombDelay + bombCooldown;
				break;
		
			case EnemyState.Dead:
				S_GameHandler.instance.EnemyDead(score, type);
				gameObject.SetActive(false);
				S_GameHandler.instance.Explosion(transform.position, transform.up, 1f, ExplosionType.Large, true);
				if(Social.Active.localUser.authenticated)
				{
					PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_BOMBER_EVENT_ID", 1);
				}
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
		// The radius is 1.2 times the sum of the absolute local y and z: local y 2 and z -3 give
		// 6.
		GetComponent<SphereCollider>().radius = (Mathf.Abs(transform.localPosition.y) + Mathf.Abs(transform.localPosition.z)) * 1.2f;
	}
}
