using UnityEngine;

public class S_ConstantRotate : MonoBehaviour 
{
	[Tooltip("Speed at which the object rotates")]
	public float speed = 1500f;

	private void Update()
	{
		// Spins at speed degrees per second of unscaled time.
		transform.Rotate(Vector3.up, S_Timekeeper.instance.deltaTime * speed);
	}
}
