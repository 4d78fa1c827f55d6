/*
 * Holds serializable cross-promo state: a count, a version, a combined string and the list of
 * clicked links; recording a new click saves the cache through DataManager.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CPSData
{
	private int count;
	private int version;
	private string allCPSString;
	private List<string> clickedOnCrosspromos;

	public CPSData()
	{
		count = 0;
		version = 0;
		allCPSString = string.Empty;
		// Capacity 5 only presizes the list; more links can be added.
		clickedOnCrosspromos = new List<string>(5);
	}

	public int TotalCount
	{
		get{ return count; }
		set{ count = value; }
	}
	public int CPSVersion
	{
		get{ return version; }
		set{ version = value; }
	}
	public List<string> ClickedOnCrosspromos
	{
		get{ return clickedOnCrosspromos; }
	}
	public string AllCPSString {
		get { return allCPSString; }
		set { allCPSString = value; }
	}

	public void ClickedOnCPS(string link)
	{
		// Repeated links are ignored, so each link is stored once and only a first click triggers
		// a save.
		if (!clickedOnCrosspromos.Contains(link))
		{
			clickedOnCrosspromos.Add(link);
			DataManager.SaveCachedCPS();
		}
	}
}
