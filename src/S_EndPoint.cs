/*
 * Calls the car's RampBreak when any object whose root is tagged Player enters this trigger.
 */
using UnityEngine;

public class S_EndPoint : MonoBehaviour 
{
	private void OnTriggerEnter(Collider other)
	{
		if(other.transform.root.tag == "Player")
		{
			S_Car._instance.RampBreak();
		}
	}
}
