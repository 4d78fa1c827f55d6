using UnityEngine;

public class S_Antenna : MonoBehaviour
{
    //instance variables for rigidbody based physics
    public Transform referenceRigidboy;
    private Rigidbody refRb;
    public Transform flagRoot;
    public Transform flagTop;
    public Transform flagMesh;

    public float springForce = 1F;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// The reference body is unparented so it trails behind through physics instead of moving
    /// rigidly with the car.
    /// </summary>
    private void Awake()
    {
        refRb = referenceRigidboy.GetComponent<Rigidbody>();
        referenceRigidboy.SetParent(null);
    }

    private void FixedUpdate()
    {
        // Spring pull toward the flag top, growing with distance; the flag mesh then points at the
        // lagging body.
        refRb.AddForce((flagTop.position - referenceRigidboy.position) * springForce);
        flagMesh.LookAt(referenceRigidboy);
    }
}
