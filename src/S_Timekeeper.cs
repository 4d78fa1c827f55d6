using UnityEngine;

/// <summary>
/// Supplies an unscaled frame delta for use while timeScale is slowed or zero.
/// </summary>
public class S_Timekeeper : MonoBehaviour
{
    //Singleton Instance
    public static S_Timekeeper instance;

    // the real time of the previous frame
    private float prevRealTime;
    // the real time of the current frame
    private float thisRealTime;

    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        prevRealTime = thisRealTime;
        thisRealTime = Time.realtimeSinceStartup;
    }

    public float deltaTime
    {
        get
        {
            if (Time.timeScale > 0)
                return Time.deltaTime / Time.timeScale;
            else
            {
                // With time stopped, the delta is the frame's own unscaled length.
                return Time.unscaledDeltaTime;
            }
        }
    }
}
