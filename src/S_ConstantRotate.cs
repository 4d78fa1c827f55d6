using UnityEngine;

public class S_ConstantRotate : MonoBehaviour 
{
	[Tooltip("Speed at which the object rotates")]
	public float speed = 1500f;

	private void Update()
	{
		// Spins at a fixed 100 degrees per scaled second; the speed field is not read.
		transform.Rotate(Vector3.up, S_Timekeeper.instance.deltaTime * 100);
	}
}
