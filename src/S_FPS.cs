/*
 * Shows the mean of the last ten frame rates in debug builds and hides itself in other builds.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_FPS : MonoBehaviour
{
	//Private variables
	private float[] fpss;
	public Text text;
	private int count;
	private float average;

	private void Start()
	{
		//FPS Text only in debug build
		if (Debug.isDebugBuild)
		{
			fpss = new float[10];
			count = 0;
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		if (Time.timeScale > 0)
		{
			// Ring buffer of ten slots; until it fills, the zero slots pull the average down.
			fpss[count++] = 1f / Time.deltaTime;
			if (count == 10)
			{
				count = 0;
			}
			average = 0;
			for (int i = 0; i < fpss.Length; i++)
			{
				average += fpss[i];
			}
			average /= 10;
			text.text = "FPS: " + Mathf.FloorToInt(average);
		}
	}

	public float GetFPS()
	{
		return average;
	}
}
