/*
 * A pooled tyre trail. SetUp ties it to a wheel, clears old trail points, activates it and moves
 * it under the wheel, and while attached Update keeps it there. Detach leaves the trail in place
 * and hides the object two seconds later.
 */
using UnityEngine;

public class S_TireTrack : MonoBehaviour
{

    Transform car;
    Transform referenceWheel;
    float verticalOffset;
    TrailRenderer trail;

    float lifeTimer;

    bool attached;

    void Start()
    {

    }

    void Update()
    {
        if (attached)
        {
            // It moves down by verticalOffset along the car's up axis, then back up 0.1; an offset
            // of 0.5 puts it 0.4 below the wheel.
            transform.position = referenceWheel.position + car.up * (-verticalOffset + 0.1f);
        }
        else
        {
            if (lifeTimer > 0)
            {
                lifeTimer -= Time.deltaTime;
                if (lifeTimer <= 0)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    public void SetUp(Transform reference, float verticalOffset)
    {
        referenceWheel = reference;
        this.verticalOffset = verticalOffset;
        car = S_Car._instance.transform;

        if (trail == null)
        {
            trail = GetComponentInChildren<TrailRenderer>();
        }

        attached = true;

        trail.Clear();

        gameObject.SetActive(true);

        transform.position = referenceWheel.position + car.up * (-verticalOffset + 0.1f);
    }

    public void Detach()
    {
        attached = false;
        lifeTimer = 2f;
    }
}
