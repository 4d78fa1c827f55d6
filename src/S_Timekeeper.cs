using UnityEngine;

/// <summary>
/// Supplies an unscaled frame delta for use while timeScale is slowed or zero.
/// </summary>
public class S_Timekeeper : MonoBehaviour
{
    //Singleton Instance
    public static S_Timekeeper instance;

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
