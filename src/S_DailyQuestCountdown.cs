/*
 * Shows or hides the countdown and prints a TimeSpan as hours, then zero-padded minutes and
 * seconds, separated by infix.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_DailyQuestCountdown : MonoBehaviour 
{
	public Text text;
	public string prefix, infix, sufix;
	
	public void SetUp(bool active)
	{
		if(active)
			gameObject.SetActive(true);
		else
			gameObject.SetActive(false);
	}

	public void UpdateTimer(System.TimeSpan span)
	{
		// Days are dropped: 1 day 2:03:04 prints as 2, 03 and 04 between the affixes.
		text.text = prefix + span.Hours + infix + span.Minutes.ToString("D2") + infix + span.Seconds.ToString("D2") + sufix;
	}
}
