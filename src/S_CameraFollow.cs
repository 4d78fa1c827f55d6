/*
 * Moves a camera after an S_Car using S_Timekeeper's delta time. It eases toward the car plus an
 * offset without going below its starting height, can optionally ease its pitch toward the car,
 * and widens the field of view as the car's horizontal speed rises.
 */
using UnityEngine;

public class S_CameraFollow : MonoBehaviour
{
    [Tooltip("S_Car to follow")]
    public S_Car targetToFollow;
    [Tooltip("How loose or tight should the following be. Lower values indicate smoother following"), Range(0.0001f, 1000)]
    public float rigidness = 1;
    [Tooltip("Follow offset")]
    public Vector3 cameraOffset;
    [Tooltip("Fixed rotation while following")]
    public Vector3 cameraRotation;

    public float minimumCameraDistance = 20.0f;
    public float maximumCameraDistance = 40.0f;

    [Tooltip("Should the rotation be updated in realtime")]
    public bool realtimeRotation = false;

    Camera cam;
    float minYPos;

    void Start()
    {
        transform.SetPositionAndRotation(targetToFollow.transform.position + targetToFollow.Speed + cameraOffset, Quaternion.Euler(cameraRotation));

        cam = GetComponent<Camera>();
        cam.fieldOfView = minimumCameraDistance;

        minYPos = transform.position.y;
    }

    void Update()
    {
        Vector3 goalPos = Vector3.Lerp(transform.position, targetToFollow.transform.position + cameraOffset, S_Timekeeper.instance.deltaTime * rigidness);
        // Height eases on its own and is held at or above the start height recorded in Start.
        transform.position = new Vector3(goalPos.x, Mathf.Lerp(transform.position.y, Mathf.Max(minYPos, goalPos.y), S_Timekeeper.instance.deltaTime), goalPos.z);

        if (realtimeRotation)
        {
            Vector3 forwardPosition = targetToFollow.transform.position - transform.position;

            Quaternion goalRotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(forwardPosition), S_Timekeeper.instance.deltaTime * rigidness);
            // Only the pitch follows the car; yaw and roll stay at the configured rotation.
            goalRotation = Quaternion.Euler(goalRotation.eulerAngles.x, cameraRotation.y, cameraRotation.z);

            transform.rotation = goalRotation;
        }

        float carSpeed = targetToFollow.HorizontalSpeed;
        // Mathf.Lerp clamps its fraction, so the goal angle reaches maximumCameraDistance at a
        // speed of 10. With the defaults, a speed of 5 aims at 30, and the view eases there at one
        // fifth of delta time.
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, Mathf.Lerp(minimumCameraDistance, maximumCameraDistance, (carSpeed / 10)), S_Timekeeper.instance.deltaTime / 5);
    }
}
