/*
 * Mine enemy run as a state machine that Setup resets to Docile. Once Alert, it waits waitIdle
 * seconds and then chases the car along the ground. The chase ends when expirationTimer runs out
 * or when a collision impulse above 10 hits it while not Docile; either one causes a medium
 * explosion and death. The exploded flag guards every explosion call, so each life yields one
 * blast, and reaching Dead by another route gives a small one instead. Animator parameters are fed
 * from the state and the horizontal velocity on every physics step.
 */
using UnityEngine;
using GooglePlayGames;

public class S_EnemyReaperBomb : S_EnemyReaper 
{
	public Animator anim;

	public float expirationTimer = 4f;

	public float movementSpeed = 1f;

	public float waitIdle = 0.5f;

	public ParticleSystem detectedSystem;

	private float lifeTimer;
	private float idleTimer;
	private bool exploded;

	// Use this for initialization
	public override void Setup(Vector3 location, Quaternion rotation)
	{
		transform.position = location;
		transform.rotation = rotation;

		hitPoints = maxHitPoints;
		
		SwitchState(EnemyState.Docile);
		gameObject.SetActive(true);

		type = EnemyType.Mine;

		rb.centerOfMass = Vector3.down * 0.5f;

		S_GameHandler.instance.ShowBar(this);

		exploded = false;
	}

	private void FixedUpdate()
	{
		anim.SetBool("Alert", state != EnemyState.Docile);
		// Maps x velocity from +1 to -1 onto 0 to 1: a velocity of 1 or more gives 0, standing
		// still gives 0.5, and -1 or less gives 1.
		float val = (-Mathf.Clamp(Vector3.ProjectOnPlane(rb.velocity, Vector3.up).x, -1f, 1f) + 1f) / 2f;
		anim.SetFloat("MovementSpeed", val);

		switch(state)
		{
			case EnemyState.Docile:
			break;

			case EnemyState.Alert:
				// idleTimer is set to waitIdle on entering Alert; a waitIdle of 0 leaves the mine
				// Alert, because this countdown never starts.
				if(idleTimer > 0f)
				{
					idleTimer -= Time.fixedDeltaTime;
					if(idleTimer <= 0f)
					{
						SwitchState(EnemyState.Chasing);
					}
				}
			break;

			case EnemyState.Chasing:
				lifeTimer += Time.fixedDeltaTime;
				if(lifeTimer < expirationTimer)
				{
					Transform car = S_Car._instance.transform;
					// Normalizing before flattening makes horizontal speed shrink with height
					// difference: a direction of (0.6, 0.8, 0) moves at 0.6 times movementSpeed.
					Vector3 dir = Vector3.ProjectOnPlane((car.position - transform.position).normalized, Vector3.up);
					// Vertical velocity is kept so gravity still acts while chasing.
					rb.velocity = dir * movementSpeed + Vector3.up * rb.velocity.y;
				}
				else
				{
					if(!exploded)
					{
						S_GameHandler.instance.Explosion(transform.position, transform.up, 1f, ExplosionType.Medium, false);
						exploded = true;
					}
					Die ();
				}
			break;

			case EnemyState.Dead:
			break;
		}

		if(transform.position.y < -50f)
		{
			S_Car._instance.UnregisterEnemy(this);
			gameObject.SetActive(false);
		}
	}

	protected override void Die()
	{
		if(state != EnemyState.Dead)
		{
			SwitchState(EnemyState.Dead);
			S_Car._instance.UnregisterEnemy(this);
		}

	}

	protected override void OnCollisionEnter(Collision collision)
	{
		if(state != EnemyState.Docile)
		{
			float magnitude = collision.impulse.magnitude;
			if(magnitude > 10f)
			{
				if(!exploded)
				{
					exploded = true;
					S_GameHandler.instance.Explosion(transform.position, transform.up, 1f, ExplosionType.Medium, false);
				}
				Die();
			}
		}
	}

	protected override void SwitchState(EnemyState state)
	{
		this.state = state;

		switch(state)
		{
			case EnemyState.Docile:
				var emission = detectedSystem.emission;
				emission.rateOverTime = 0f;
			break;

			case EnemyState.Alert:
				idleTimer = waitIdle;
				var emiss = detectedSystem.emission;
				emiss.rateOverTime = 10f;
				S_AudioManager.instance.PlayEnemyAggro();
			break;

			case EnemyState.Chasing:
				lifeTimer = 0f;
			break;

			case EnemyState.Dead:
				if(!exploded)
				{
					exploded = true;
					S_GameHandler.instance.Explosion(transform.position, transform.up, 0.5f, ExplosionType.Small, true);
				}
				if(Social.Active.localUser.authenticated)
				{
					PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_MINE_EVENT_ID", 1);
				}
				S_GameHandler.instance.EnemyDead(score, type);
				gameObject.SetActive(false);
			break;

		}
	}
	
}
