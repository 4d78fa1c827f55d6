/*
 * Writes a stat into a UI Text as prefix, value and suffix, and slides a panel right by a clamped
 * fraction of slideLength. Every setter updates the text at once. With lerp off the panel jumps
 * straight to its spot; with lerp on the setter only stores the ratio as target, and Update eases
 * toward it each frame. Awake must run before any setter, because every position is an offset from
 * the position Awake records.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_CarMeter : MonoBehaviour 
{
	[TextArea]
	[Tooltip("Text before the stat")]
	public string prefix;

	[TextArea]
	[Tooltip("Text after the stat")]
	public string sufix;

	[Tooltip("Text to be updated with stats")]
	public Text text;

	[Tooltip("Panel to slide horizontally based on stat")]
	public Transform slidingPanel;

	[Tooltip("How far to the right the panel slides")]
	public float slideLength;

	[Tooltip("Should the slider lerp on its own or will it be done from an outside script")]
	public bool lerp;

	private Vector3 startPosition;
	private RectTransform rt;

	/// <summary>
	/// Both are ratios in [0,1]: target is the latest clamped request and current is the eased
	/// value Update draws, starting at 0.
	/// </summary>
	private float target;
	private float current;

	// Use this for initialization
	void Awake () 
	{
		rt = slidingPanel.GetComponent<RectTransform>();
		// The slide offset is added to this position, taken when the meter wakes so that a
		// SetValue in the same frame as its activation moves the panel.
		startPosition = rt.localPosition;
	}
	
	public void SetValue(int value, float ratio)
	{
		if(!lerp)
		{
			text.text = prefix + value.ToString() + sufix;
			// With slideLength 200, a ratio of 0.25 puts the panel 50 right of its start, and a
			// ratio of 1.7 clamps to 1, giving 200.
			if(rt!= null)
				rt.localPosition = startPosition + Vector3.right * slideLength * Mathf.Clamp01(ratio);	
		}
		else
		{
			text.text = prefix + value.ToString() + sufix;
			target = Mathf.Clamp01(ratio);	
		}
	}

	public void SetValue(float value, float ratio)
	{
		if(!lerp)
		{
			text.text = prefix + value.ToString("F2") + sufix;
			if(rt!= null)
				rt.localPosition = startPosition + Vector3.right * slideLength * Mathf.Clamp01(ratio);
		}
		else
		{
			text.text = prefix + value.ToString("F2") + sufix;
			target = Mathf.Clamp01(ratio);	
		}
	}

	public void SetTextAndRatio(string text, float ratio)
	{
		if(!lerp)
		{
			this.text.text = text;
			if(rt!= null)
				rt.localPosition = startPosition + Vector3.right * slideLength * Mathf.Clamp01(ratio);	
		}
		else
		{
			this.text.text = text;
			target = Mathf.Clamp01(ratio);	
		}
	}


	void Update()
	{
		if(lerp)
		{
			// At 60 frames per second t is 0.05, so each frame closes 5% of the remaining gap.
			current = Mathf.Lerp(current, target, Time.deltaTime * 3f);
			rt.localPosition = startPosition + Vector3.right * slideLength * current;	
		}
	}
}
