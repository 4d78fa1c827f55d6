/*
 * Pickup placed by Setup, which shows only the child model at the type's integer index. It spins
 * and bobs, and hides itself once the car is over 150 units past it along x. On player contact it
 * reports itself to the game handler, then hides and plays the pickup effects.
 */
using UnityEngine;

public class S_Collectible : MonoBehaviour 
{
	public CollectibleType type;
	public GameObject[] collectibles;
	public Transform collectibleHolder;
	public Vector3 spawnOffset;
	public float rotationSpeed = 1f;

	// Use this for initialization
	public void Setup(Vector3 position, CollectibleType type) 
	{
		transform.position = position;
		this.type = type;
		for(int i =0; i < collectibles.Length; i++)
		{
			
			if(i == (int)type)
				collectibles[i].SetActive(true);
			else
				collectibles[i].SetActive(false);
		}
		gameObject.SetActive(true);
	}

	void Update()
	{
		collectibleHolder.Rotate(Vector3.up, Time.deltaTime * rotationSpeed, Space.World);
		// Offsets the holder vertically by up to 0.3 units, one full cycle every π seconds.
		collectibleHolder.localPosition = Vector3.up * Mathf.Sin(Time.time * 2f) * 0.3f;
		
		if(Vector3.ProjectOnPlane(S_Car._instance.transform.position - transform.position, Vector3.up).x > 150f)
		{
			gameObject.SetActive(false);
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if(other.transform.root.tag == "Player")
		{
			S_GameHandler.instance.PickUpCollectible(this);
			gameObject.SetActive(false);
			S_GameHandler.instance.EmitPickup(transform.position);

			S_AudioManager.instance.PlayBonusPickup();
		}
	}
}
