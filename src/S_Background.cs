/*
 * Keeps a backdrop object distanceFromCam units away from the main camera while holding its own
 * height. With lookAtCam set, it sits along the camera's forward direction flattened onto the
 * ground plane and turns to face away from the camera. Otherwise it eases toward a point straight
 * ahead on z and yaws by the camera's x position times rotationSpeed, so x = 30 gives 30 degrees
 * at the default speed.
 */
using UnityEngine;

public class S_Background : MonoBehaviour
{
    Transform mainCam;

    public bool lookAtCam = false;

    public float distanceFromCam = 500.0f;
    public float rotationSpeed = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        mainCam = Camera.main.transform;
        transform.position = new Vector3(mainCam.position.x, transform.position.y, mainCam.position.z + distanceFromCam);
    }

    // Update is called once per frame
    void Update()
    {
        if (lookAtCam)
        {
            transform.position = new Vector3(mainCam.position.x, transform.position.y, mainCam.position.z) + Vector3.ProjectOnPlane(mainCam.transform.forward, Vector3.up).normalized * distanceFromCam;
            Quaternion lookDir = Quaternion.LookRotation(Vector3.ProjectOnPlane(transform.position - mainCam.position, Vector3.up).normalized);

            transform.rotation = lookDir;
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(mainCam.position.x, transform.position.y, mainCam.position.z + distanceFromCam), Time.deltaTime * 2);
            transform.rotation = Quaternion.Euler(0, mainCam.position.x * rotationSpeed, 0);
        }
    }
}
