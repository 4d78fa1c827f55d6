using UnityEngine;

/**
 * Lighweight class used to make an object always look at the camera
 **/
public class S_LookAtCamera : MonoBehaviour
{
    private Camera mainCam;

    private void Start()
    {
        // Cached once, so a main camera added later is never picked up.
        mainCam = Camera.main;
    }

    void Update () {
        //Always face the cam is cam found
		if (mainCam != null)
        {
            // Turns the object's forward axis toward the camera, which can mirror front-facing
            // sprites.
            transform.LookAt(mainCam.transform);
        }
	}
}
