/*
 * Kills the owner car when a trigger touches anything whose root is not tagged Platform, Enemy,
 * Trigger or Collectible.
 */
using UnityEngine;

public class S_CarWeakpoint : MonoBehaviour 
{
	public S_Car owner;

	private void OnTriggerEnter(Collider other)
	{
		if(other.transform.root.tag != "Platform" && other.transform.root.tag != "Enemy" && other.transform.root.tag != "Trigger" && other.transform.root.tag != "Collectible")
		{
			owner.Die();
		}
	}

}
