/*
 * Every frame, writes the car's rounded horizontal speed between prefix and suffix into this
 * object's Text.
 */
using UnityEngine;
using UnityEngine.UI;


public class S_SpeedMeter : MonoBehaviour {
    private Text text;

    public string prefix = "Speed ";
    public string sufix = "km/h";

    /// <summary>
    /// Scales the speed before rounding; at 1 it is shown unscaled.
    /// </summary>
    private float speedBias = 1;

    void Start() {
        text = GetComponent<Text>();
    }
    
    void Update() {
        text.text = prefix + Mathf.RoundToInt(S_Car._instance.HorizontalSpeed * speedBias) + sufix;
    }
}
