/*
 * Starts a cinematic by switching off the main camera and enabling the animator. This happens at
 * Start when autoPlay is set, or on Backspace. The digit keys set the time scale.
 */
using UnityEngine;

public class S_CinematicManager : MonoBehaviour 
{
	public bool autoPlay;
	public Animator anim;

	void Start () 
	{
		if(autoPlay)
			Begin();	
	}
	
	void Update () 
	{
		// Begin can run more than once; after the first call Camera.main no longer finds the
		// disabled camera.
		if(Input.GetKeyDown(KeyCode.Backspace))
			Begin();

		// Keys 1 to 9 set Time.timeScale to tenths from 0.1 to 0.9, and key 0 restores normal
		// speed 1.
		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			Time.timeScale = 0.1f;
		}

		if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			Time.timeScale = 0.2f;
		}

		if(Input.GetKeyDown(KeyCode.Alpha3))
		{
			Time.timeScale = 0.3f;
		}

		if(Input.GetKeyDown(KeyCode.Alpha4))
		{
			Time.timeScale = 0.4f;
		}

		if(Input.GetKeyDown(KeyCode.Alpha5))
		{
			Time.timeScale = 0.5f;
		}

		if(Input.GetKeyDown(KeyCode.Alpha6))
		{
			Time.timeScale = 0.6f;
		}

		if(Input.GetKeyDown(KeyCode.Alpha7))
		{
			Time.timeScale = 0.7f;
		}

		if(Input.GetKeyDown(KeyCode.Alpha8))
		{
			Time.timeScale = 0.8f;
		}

		if(Input.GetKeyDown(KeyCode.Alpha9))
		{
			Time.timeScale = 0.9f;
		}

		if(Input.GetKeyDown(KeyCode.Alpha0))
		{
			Time.timeScale = 1f;
		}
	}

	private void Begin()
	{
		if(Camera.main != null)
			Camera.main.gameObject.SetActive(false);
		if(anim != null)
			anim.enabled = true;
	}
}
