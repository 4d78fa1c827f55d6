/*
 * Locks the object's world rotation to its value at Start, reapplying it after each frame's
 * updates.
 */
using UnityEngine;

public class S_FixedRotation : MonoBehaviour
{
	//Private variables
	private Quaternion desiredRotation;

	private void Start()
	{
		desiredRotation = transform.rotation;
	}

	private void LateUpdate()
	{
		transform.rotation = desiredRotation;
	}
}
