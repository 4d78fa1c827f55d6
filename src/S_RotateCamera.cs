using UnityEngine;

/// <summary>
/// Orbits the camera while dragging; MouseDown and MouseUp must be wired to UI pointer events to
/// toggle dragging.
/// </summary>
public class S_RotateCamera : MonoBehaviour
{

    bool draggin;
    Vector3 previousMousePos;
    public float minXRotation = 85;
    public float maxXRotation = 270;
    void Update()
    {
        if (draggin)
        {
            Vector3 dif = Input.mousePosition - previousMousePos;
            float xRotation =  transform.rotation.eulerAngles.x;

            // Five pixels of drag per degree. The pitch is clamped to the
            // minXRotation..maxXRotation range of the Euler x angle.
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
