using UnityEngine;
using UnityEngine.UI;



/**
 * Object used to fill in part of the bottom bar
 **/
public class S_RadialProgressBar : MonoBehaviour
{
    [Tooltip("Image to fill radially")]
    public Image fill;
    [TextArea, Tooltip("Text after the value")]
    public string sufix;
    [Tooltip("Text to update in percentages")]
    public Text progressText;
    [Tooltip("Time it takes for this bar to fill up")]
    public float time;
    [Tooltip("Bias used to multiply the value provided")]
    public float valueBias = 100;
    [Tooltip("Does the bar fill linearly")]
    public bool linear;

    public int index = -1;//Used when assigned to a quest

    private float timer;
    private float endValue;
    private float delay;

    private float textValue;//Used to fill the value at a linear rate

    //Fill up using standard time and delay
    public void FillValue(float ratio)
    {
        // Goes through the delay overload so the reset logic lives in one place.
        FillValue(ratio, 0);
    }

    //Fill up auto reseting bar's properties
    public void FillValue(float ratio, float delay)
    {
        // Restarts from zero each time, even if the bar is half full.
        textValue = 0;
        timer = 0;
        endValue = ratio;
        this.delay = delay;
        fill.fillAmount = 0;
        progressText.text = "0" + sufix;
    }

    /// <summary>
    /// Jumps straight to the final value; setting timer to time stops further animation.
    /// </summary>
    public void SetValues(float ratio)
    {
        timer = time;
        endValue = ratio;
        textValue = endValue;
        fill.fillAmount = ratio;
        progressText.text = Mathf.RoundToInt(textValue * valueBias).ToString() + sufix;
    }

    //Fill the bar's properties using a fixed time or by using Lerp
    void Update ()
    {
        //Wait for delay to be ended
		if (delay > 0)
        {
            //Aso use warp-safe time
            delay -= S_Timekeeper.instance.deltaTime;
        }
        else 
        {
            //if fill time not ended continue process
            if (timer < time)
            {
                //Also use warp-safe time
                timer += S_Timekeeper.instance.deltaTime;
                // The clamp keeps the fill at endValue and no higher.
                if (timer > time)//Ensure not overshot
                {
                    timer = time;
                }
                if (linear)//Apply changes if linear
                {
                    fill.fillAmount = (timer / time) * endValue;
                    textValue = (timer / time) * endValue;
                    progressText.text = Mathf.RoundToInt(textValue * valueBias).ToString() + sufix;
                }
            }
        }

        //Apply lerp if not linear
        if (!linear)
        {
            //Simple lerp with speed one
            fill.fillAmount = Mathf.Lerp(fill.fillAmount, (timer / time) * endValue, S_Timekeeper.instance.deltaTime);
            textValue = Mathf.Lerp(textValue, (timer / time) * endValue, S_Timekeeper.instance.deltaTime);
            progressText.text = Mathf.RoundToInt(textValue * valueBias).ToString() + sufix;
        }
    }
}
