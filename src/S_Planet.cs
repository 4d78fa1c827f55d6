using UnityEngine;

/**
 * Node-like class that represents missions as planets
 * Rotates and points at locations, stopping during selection
 **/
public class S_Planet : MonoBehaviour
{
    [Tooltip("Speed at which the planet rotates")]
    public float rotationSpeed;
    [Tooltip("Axis around which the planet rotates")]
    public Vector3 rotationAxis;
    [Tooltip("Locations on the planet that represent the mission")]
    public Transform[] targets;

    private bool rotating = true;
    private Transform targetPoint;

    /**
     * Initializes each target's index variable
     **/
    void Start()
    {
        for (int x = 0; x < targets.Length; x++)
        {
            // Each target needs an S_PlanetLocation, or this throws.
            targets[x].GetComponent<S_PlanetLocation>().index = x;
        }
    }
	
    /**
     * Rotates or slerps the planet to point at a target
     **/
	void Update ()
    {
        //Rotate the planet around its axis
        if (rotating)
        {
            // A zero axis falls back to world up, because rotating around zero does nothing.
            transform.Rotate(rotationAxis == Vector3.zero ? Vector3.up : rotationAxis, Time.deltaTime * rotationSpeed);
        }
        else//or Slerp into look at the targeted point
        {
            if (targetPoint != null)
            {
                // The planet is turned so that the point's local offset faces the camera side; a
                // point at the planet's centre gives a zero direction.
                Vector3 direction = -targetPoint.localPosition;

                // Lerp by deltaTime eases toward the target and never lands on it exactly.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Inverse(Quaternion.LookRotation(direction)), Time.deltaTime);
            }
        }
	}

    /**
     * Stop rotation axis
     **/
    public void StopRotating()
    {
        rotating = false;
    }

    /**
     * Reactivate rotation
     **/
    public void ResumeRotating()
    {
        rotating = true;
    }

    /**
     * Select a moved away target, deselect the previous one
     **/
    public void CenterPoint(int index)
    {
        // The previous point is deselected first so only one emitter is ever on.
        StopRotating();
        if (targetPoint != null)
        {
            targetPoint.GetComponent<S_PlanetLocation>().Deselect();
        }
        //Get the correct point using the index and activate special emitter
        targetPoint = targets[index];
        targetPoint.GetComponent<S_PlanetLocation>().Select();
        //Update the mission details on the side
        S_GUIManager.instance.UpdateMissionInfo(targetPoint.GetComponent<S_PlanetLocation>());
    }
}
