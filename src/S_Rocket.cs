using UnityEngine;

/**
 * Rocket class that can be used for player & enemy
 * Can follow targets and collide with all collider types
 **/
public class S_Rocket : MonoBehaviour
{
    public float lifeSpan = 5.0f;
    public float damage = 1.0f;
    public ExplosionType explosionType = ExplosionType.Medium;

    private Rigidbody rb;
    private bool active = false;

    private Vector3 lastPos;
    private float timer;
    public LayerMask collideWithMask;

    public ParticleSystem particle;
    public TrailRenderer friendlyTrail;
    public TrailRenderer enemyTrail;
    public GameObject[] meshes;

    private BombType type;
    private bool friendly;
    private Rigidbody targetToFollow;
    private float followActivationDelay;

    /**
     * Public setup method to aling rocket towards bullet path collider
     **/
    public void Setup(Vector3 origin, Vector3 velocity, bool useGravity, LayerMask layerMask, bool friendly, BombType type, ExplosionType explosionType)
    {
        //Store variables
        this.explosionType = explosionType;
        this.friendly = friendly;
        //Get rigidbody
        rb = GetComponent<Rigidbody>();
        //Synchronize values
        lastPos = transform.position = origin;
        rb.velocity = velocity;
        rb.useGravity = useGravity;
        //Set lifespan to 0 and active
        active = true;
        timer = 0;
        transform.LookAt(transform.position + rb.velocity);//Look in the direction of movement
        //Store the layer mask to use for collidions
        collideWithMask = layerMask;
        //Turn on the effects of the given characteristics
        if (friendly)
        {
            particle.gameObject.SetActive(false);
            friendlyTrail.gameObject.SetActive(true);
            enemyTrail.gameObject.SetActive(false);
            // Layers 11 and 9 are project layers set up in the collision matrix.
            gameObject.layer = 11;//Custom layer to avoid collisions with friendly bullets
        }
        else
        {
            particle.gameObject.SetActive(true);
            friendlyTrail.gameObject.SetActive(false);
            enemyTrail.gameObject.SetActive(true);
            gameObject.layer = 9;//Custom layer to avoid colllisions with player
        }
        //Activate the correct visual mesh
        for (int x = 0; x < meshes.Length; x++)
        {
            // The mesh array follows BombType order: index x shows only for the type with that
            // value.
            meshes[x].SetActive(x == (int)type);
            meshes[x].layer = gameObject.layer;
        }
        //Finally activate and clear effect trails to ensure alignment
        gameObject.SetActive(true);
        // Trails are cleared after activation so no streak is drawn from the last position.
        friendlyTrail.Clear();
        enemyTrail.Clear();

        this.type = type;

        // Oval bombs tumble freely with low angular drag, and their trail sits at the centre.
        if (type == BombType.Oval)
        {
            rb.angularDrag = 0.05f;
            friendlyTrail.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            rb.angularDrag = 1f;
            friendlyTrail.transform.localPosition = new Vector3(0f, 0f, -0.518f);
        }

        // Reset on every Setup because rockets are pooled.
        followActivationDelay = 0;
        targetToFollow = null;
    }

    /**
     * Turn on target following
     **/
    public void FollowTarget(Rigidbody target, float activationDelay)
    {
        //Use gravity until the activation delay runs out
        if (target != null)
        {
            followActivationDelay = activationDelay;
        }
        targetToFollow = target;
        rb.useGravity = true;
        friendlyTrail.gameObject.SetActive(false);
        enemyTrail.gameObject.SetActive(false);
        rb.angularDrag = 0.05f;
    }
	
    /**
     * Check for collisions and align towards path
     **/
	void Update ()
    {
        //Disable if no longer active
		if (active)
        {
            //Time step
            timer += Time.deltaTime;
            //auto-disable after time limit is met
            if (timer >= lifeSpan)
            {
                // At the end of its lifespan it explodes once; the raycast below is skipped.
                active = false;
                S_GameHandler.instance.Explosion(transform.position, transform.up, 1.05f, explosionType, friendly);
                gameObject.SetActive(false);
            }
            //Check for collisions
            //Create ray from previous to current position
            RaycastHit hit;
            // Sweeps from the last position to the current one, so fast rockets cannot tunnel
            // through thin colliders.
            if (active && Physics.Raycast(lastPos, (transform.position - lastPos).normalized, out hit, (transform.position - lastPos).magnitude, collideWithMask))
            {
                active = false;
                S_GameHandler.instance.Explosion(transform.position, hit.normal, 1.05f, explosionType, friendly);
                gameObject.SetActive(false);
            }

            //Check if activation delay is being used
            if (followActivationDelay > 0)
            {
                followActivationDelay -= Time.deltaTime;
                if (followActivationDelay <= 0)
                {
                    followActivationDelay = 0;
                    rb.useGravity = false;
                    if (friendly)
                    {
                        friendlyTrail.gameObject.SetActive(true);
                    }
                    else
                    {
                        enemyTrail.gameObject.SetActive(true);
                    }
                    rb.angularDrag = 1f;
                }
            }
            //Do follow target behaviour of not
            else if (targetToFollow != null)
            {
                // Assumes the target carries S_EnemyReaper.
                if (targetToFollow.GetComponent<S_EnemyReaper>().GetAlive())
                {
                    // Steers toward 30 units per second, blending at twice deltaTime per frame.
                    rb.velocity = Vector3.Lerp(rb.velocity, (targetToFollow.transform.position - transform.position).normalized * 30f, Time.deltaTime * 2);
                }
                else
                {
                    // A dead target is swapped for another random live enemy, or following stops.
                    S_EnemyReaper newTarget = S_Car._instance.FindRandomActiveEnemy();
                    if (newTarget != null)
                    {
                        targetToFollow = newTarget.GetComponent<Rigidbody>();
                    }
                    else
                    {
                        targetToFollow = null;
                    }
                }
            }

            //Align to movement if following path or using gravity
            if (rb.useGravity || type != BombType.Oval)
            {
                transform.LookAt(transform.position + rb.velocity);
            }
        }
        //Store last position for raycasting
        lastPos = transform.position;
	}

    /**
     * Trigger physics system, also check for collissions
     **/
    private void OnTriggerEnter(Collider other)
    {
        if (active)
        {
            //Explode if hit destructible
            if (other.tag == "Destructible")
            {
                S_GameHandler.instance.Explosion(transform.position, transform.forward * -1f, 1.05f, explosionType, friendly);
                gameObject.SetActive(false);
            }
            else if (!other.isTrigger)
            {
                //Disable bullet
                if (type != BombType.Oval || other.transform.root.tag == "Enemy" || other.gameObject.tag == "Enemy")
                {
                    gameObject.SetActive(false);
                    S_GameHandler.instance.Explosion(transform.position, Vector3.up, 1.05f, explosionType, friendly);
                }
            }
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (type != BombType.Oval || collision.collider.transform.root.tag == "Enemy" || collision.collider.gameObject.tag == "Enemy")
        {
            //Disable bullet
            gameObject.SetActive(false);

            //Call explosion and align to normal
            S_GameHandler.instance.Explosion(transform.position, collision.contacts[0].normal, 1.05f, explosionType, friendly);
        }
    }
}
