/*
 * Turns this object with a mouse drag. MouseDown starts tracking from the current cursor, each
 * Update while dragging applies the cursor movement since the last frame as pitch and yaw, and
 * MouseUp stops tracking.
 */
using UnityEngine;

public class S_RotateCamera : MonoBehaviour
{

    bool draggin;
    Vector3 previousMousePos;
    public float minXRotation = -90;
    public float maxXRotation = 85;
    void Update()
    {
        if (draggin)
        {
            Vector3 dif = Input.mousePosition - previousMousePos;
            float xRotation =  transform.rotation.eulerAngles.x;
            // Euler x comes back in 0..360, so 350 becomes -10 and the clamp works on upward
            // pitch.
            if (xRotation > 180) xRotation -= 360;

            // Five pixels of drag per degree. The pitch, read from -180 to 180, is clamped to the
            // minXRotation..maxXRotation range.
            xRotation = Mathf.Clamp(xRotation - dif.y / 5, minXRotation, maxXRotation);

            transform.rotation = Quaternion.Euler(
                xRotation,
                transform.rotation.eulerAngles.y + dif.x /5,
                transform.rotation.eulerAngles.z);
            previousMousePos = Input.mousePosition;
        }
    }


    public void MouseDown()
    {
        draggin = true;
        previousMousePos = Input.mousePosition;
    }

    public void MouseUp()
    {
        draggin = false;
    }
}
