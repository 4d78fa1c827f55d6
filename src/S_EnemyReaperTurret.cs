/*
 * Runs a turret enemy that spins slowly while docile and, once alert, swings its turret toward the
 * car and fires a rocket each time the cooldown fills. SwitchState applies per-state resets and
 * forces docile while the car is dead, and Die only acts once. Every frame the turret also removes
 * itself once the car is more than 30 units past it along x.
 */
using UnityEngine;

public class S_EnemyReaperTurret : S_EnemyReaper
{
	public Transform turret;
	//Non-Public variables
	private float cooldownTimer;
	//Public variables
	public float cooldown = 2f;

	// Setup
	public override void Setup(Vector3 location, Quaternion rotation)
	{
		//Configure GameObject
		transform.position = location;
		transform.rotation = rotation;
		//Variables
		hitPoints = maxHitPoints;
		SwitchState(EnemyState.Docile);
		gameObject.SetActive(true);
		type = EnemyType.Turret;
		S_GameHandler.instance.ShowBar(this);
	}

	//Used for turret state switch
	private void Update()
	{
		switch (state)
		{
			case EnemyState.Docile:
				// Rotate takes degrees, so this spins about one degree per second.
				turret.Rotate(Vector3.up, Time.deltaTime);
				break;
			case EnemyState.Alert:
				if (S_Car._instance.GetDead())
				{
					break;
				}
				Transform target = S_Car._instance.transform;
				//Turret Rotation
				Quaternion lookRotation = Quaternion.LookRotation(target.position - turret.position);
				turret.rotation = Quaternion.Lerp(turret.rotation, lookRotation, Time.deltaTime * 2);
				//Cooldown
				if (cooldownTimer < cooldown)
				{
					// Counts only while below cooldown, so with a cooldown of zero or less nothing
					// ever fires.
					cooldownTimer += Time.deltaTime;
					if (cooldownTimer >= cooldown)
					{
						S_GameHandler.instance.LaunchMissile(turret.position, turret.forward * 30, false, false, BombType.RedRocket, ExplosionType.Small);
						cooldownTimer = 0;
						S_AudioManager.instance.PlayFireEnemy();
					}
				}
				break;
		}

		//Disable when behind player
		if (Vector3.ProjectOnPlane(S_Car._instance.transform.position - transform.position, Vector3.up).x > 30)
		{
			// This path deactivates without going through SwitchState, so no score or explosion is
			// recorded.
			S_Car._instance.UnregisterEnemy(this);
			gameObject.SetActive(false);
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
		if (state != EnemyState.Docile && S_Car._instance.GetDead())
		{
			SwitchState(EnemyState.Docile);
			return;
		}
		this.state = state;
		switch (state)
		{
			case EnemyState.Docile:
				// Resets to world identity, not to the rotation the turret was placed with.
				turret.rotation = Quaternion.identity;
				//Reset Variables
				cooldownTimer = 0;
				break;
			case EnemyState.Alert:
				cooldownTimer = 0;
				S_AudioManager.instance.PlayEnemyAggro();
				break;
			case EnemyState.Dead:
				//Record event
				if(Social.Active.localUser.authenticated)
					GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_TURRET_EVENT_ID", 1);
				//Update Score
				S_GameHandler.instance.EnemyDead(score, type);
				//SFX
				gameObject.SetActive(false);
				S_GameHandler.instance.Explosion(transform.position, transform.up, 0.5f, ExplosionType.Small, true);
				break;
		}
	}

	protected override void OnCollisionEnter(Collision collision)
	{
	}
}
