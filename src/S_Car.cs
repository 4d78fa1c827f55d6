/*
 * Runs the player's vehicle as a single scene-wide instance. It sums handling stats from the
 * equipped parts, turns them into rigidbody and wheel values, and drives the car each physics step
 * from keyboard keys or button flags. Awake must call EquipAll before RefreshEquippedItems,
 * because the refresh converts the summed stats into torque, speed, drag, jetpack and hit-point
 * values. Start then fills the jetpack from that result. FixedUpdate moves the car, runs the
 * jetpack, counts flips for TouchDown and sets the engine pitch, but only while the car is alive
 * and a game handler exists. Update syncs wheel visuals and radar lines on every frame and gates
 * only firing and the fall check. Other components feed the enemy list through RegisterEnemy and
 * UnregisterEnemy, and the aiming helpers, radar and closest-enemy lookup read from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class S_Car : MonoBehaviour
{
    #region Fields
    /// <summary>
    /// Assigned in Awake, so whichever car ran Awake last is the instance others reach.
    /// </summary>
    public static S_Car _instance;

    [Header("Car setup")]
    [Tooltip("Wheel colliders placed on the vehicle. Number of wheels must match number of colliders and number of suspensions.")]
    public WheelCollider[] wheelColliders;
    [Tooltip("Mesh renderers that represent the wheels placed on the vehicle. Number of wheels must match number of colliders and number of suspensions.")]
    public Transform[] wheels;
    [Tooltip("Mesh renderers that represent the suspensions placed on the vehicle. Number of wheels must match number of colliders and number of suspensions.")]
    public Transform[] suspensions;
    [Tooltip("Particle systems which represent thruster fire/smoke")]
    public ParticleSystem[] thrusters;
    [Tooltip("Particle systems which represent dust cast by the wheels")]
    public ParticleSystem[] dust;
    [Tooltip("Root of primary weapons mounted on the engine")] 
    public Transform primaryWeaponsRoot;
    [Tooltip("Root of secondary weapons mounted on the engine")] 
    public Transform secondaryWeaponsRoot;
    [Tooltip("Root of all chasis prefabs of the car")]
    public Transform chasisRoot;
    [Tooltip("Root of all cockpit prefabs of the car")]
    public Transform cockpitRoot;
    [Tooltip("Root of all engine prefabs of the car")]
    public Transform engineRoot;
    [Tooltip("Root of all jetpack prefabs of the car")]
    public Transform jetpackRoot;
    [Tooltip("Root of all props prefabs of the car")]
    public Transform propsRoot;
    [Tooltip("Handling of the car (Angular Velocity) as a function of horizontal speed")]
    public AnimationCurve handlingCurve;
    [Tooltip("How does force applied to the Car translate into damage (ranges from 0 to 3000)")]
    public AnimationCurve fallingDamageCurve;
    [Tooltip("Particle system used to show the shield")]
    public ParticleSystem shieldSystem;

    [Header("Prefabs")]
    [Tooltip("Material that will be used on all car parts on death.")]
    public Material deathBurntMaterial;
    public GameObject tireTrailPrefab;
    public GameObject arrowPrefab;
    public GameObject radarLinePrefab;

    /// <summary>
    /// Pool of twenty trail objects shared by all wheels; slot i of activeTrailwheels names the
    /// wheel currently using tireTrails[i], or null when that slot is free.
    /// </summary>
    private GameObject[] tireTrails;
    private WheelCollider[] activeTrailwheels;
    /// <summary>
    /// Running sum of every equipped part's stats, built by AddStats and RemoveStats;
    /// RefreshEquippedItems derives the physics values from it.
    /// </summary>
    private CarHandling stats;
    private S_Weapon primaryWeapon;
    private S_Weapon secondaryWeapon;
    private Rigidbody rb;
    private PlayerState state;
    /// <summary>
    /// Seconds of jetpack thrust left; FixedUpdate drains it by the physics step while thrusting
    /// and refills it after the cooldown has run out.
    /// </summary>
    private float jetPackChargeRemaining = 0;
    /// <summary>
    /// Seconds still to wait after thrusting stops before the tank starts refilling.
    /// </summary>
    private float jetPackCooldownRemaining = 0;
    private float hitPoints = 0;
    /// <summary>
    /// Both defaults are overwritten by RefreshEquippedItems from the summed stats.
    /// </summary>
    private float maxSpeed = 30;
    private float motorTorque = 50;
    /// <summary>
    /// Both flags start true so the ToggleThrusters(false) and ToggleDust(false) calls in Awake get
    /// past the early return and really switch emission off.
    /// </summary>
    private bool cachedThrustersOn = true;
    private bool cachedDustOn = true;
    private float jetPackCharge = 1;
    private float jetPackCooldown = 2;
    /// <summary>
    /// Flags set by the on-screen control methods; Update and FixedUpdate OR them with keyboard
    /// keys.
    /// </summary>
    private bool acceleratePressed;
    private bool deceleratePressed;
    private bool jumpPressed;
    private bool bombsPressed;
    private bool weaponsPressed;
    private List<S_EnemyReaper> enemiesDetected;
    private RectTransform[] enemyArrows;
    private LineRenderer[] radarLines;
    private Camera mainCam;
    private bool hasRadar;
    private bool hasShield;
    /// <summary>
    /// Seconds until the shield comes back; zero means the shield is up and will absorb the next
    /// hit.
    /// </summary>
    private float shieldCooldown;
    private float airTime = 0;
    /// <summary>
    /// Sum of per-step signed rotation while airborne; TouchDown turns whole turns of it into flip
    /// bonuses.
    /// </summary>
    private float deltaAngleSinceLaunch = 0;
    private Vector3 lastForwardDir;
    public Material flagMaterial; 

    [Header("Audio")]
    [Range(-3f, 1f)] public float minimumPitch;
    [Range(1f, 3f)] public float maximumPitch;
    public AnimationCurve enginePitchCurve;
    private AudioSource engineSound;
    /// <summary>
    /// Engine rev level from 0 to 1, fed into enginePitchCurve to set the engine pitch.
    /// </summary>
    [Range(0f, 1f)] public float engineReving;
    /// <summary>
    /// Ground contact of the previous physics step, used to spot the landing step and the take-off
    /// step.
    /// </summary>
    private bool previouslyOnGround;
    public AudioSource tireSound;

    #endregion

    #region Monobehaviour Events

    public void MuteEngine()
    {
        engineSound.Stop();
    }

    public void UnmuteEngine()
    {
        engineSound.Play();
    }

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        // Puts the centre of mass at the capsule collider's centre, so that collider must exist on
        // the same object.
        rb.centerOfMass = GetComponent<CapsuleCollider>().center;
        _instance = this;
        // Turns thruster emission off at start; the matching cached flag starts true so this call
        // is not skipped.
        ToggleThrusters(false);
        // ToggleDust also stops the tire sound, so tireSound must be assigned before Awake runs.
        ToggleDust(false);
        // EquipAll adds up the part stats first; RefreshEquippedItems needs that sum to compute
        // mass, torque, speed and the other values.
        EquipAll();
        RefreshEquippedItems();
        // Trails are made once, inactive and without a parent, and reused through ShowTrail and
        // HideTrail instead of being created per contact.
        tireTrails = new GameObject[20];
        for (int i = 0; i < tireTrails.Length; i++)
        {
            GameObject trail = Instantiate(tireTrailPrefab, Vector3.zero, Quaternion.identity);
            trail.SetActive(false);
            tireTrails[i] = trail;
        }
        // Parallel to tireTrails: the same index ties a wheel to the trail object it is using.
        activeTrailwheels = new WheelCollider[tireTrails.Length];
        enemiesDetected = new List<S_EnemyReaper>(10);
        // Twenty pooled lines, so the radar draws at most twenty detected enemies.
        radarLines = new LineRenderer[20];
        for (int i = 0; i < radarLines.Length; i++)
        {
            radarLines[i] = Instantiate(radarLinePrefab, transform.position, Quaternion.identity).GetComponent<LineRenderer>();
            radarLines[i].gameObject.SetActive(false);
            // Parented to the car with local position reset, so the pooled lines move with the
            // vehicle.
            radarLines[i].transform.SetParent(transform);
            radarLines[i].transform.localPosition = Vector3.zero;
            radarLines[i].transform.localScale = Vector3.one;
        }

        // The engine sound is the AudioSource on this object; tireSound is a separate source.
        engineSound = GetComponent<AudioSource>();
        engineSound.Play();
    }

    /// <summary>
    /// Shows the child mesh that matches each slot's equipped index and recolours the thruster
    /// fumes. It then applies the prop bonuses and derives the physics values from stats. The prop
    /// bonus edits stats itself, so its changes stack on every call unless stats are rebuilt first.
    /// </summary>
    public void RefreshEquippedItems()
    {
        // Each slot of equippedItems selects which child to show by index; the combustion slot
        // selects the fumes colour and the flags slot the flag.
        for (int i = 0; i < wheels.Length; i++) { for (int j = 0; j < wheels[i].childCount; j++) { if (DataManager.player.equippedItems[(int)PartType.Tires] == j) { wheels[i].GetChild(j).gameObject.SetActive(true); } else { wheels[i].GetChild(j).gameObject.SetActive(false); } } }
        // Suspensions follow the same rule as wheels: child j of each suspension is visible only
        // when j equals the equipped suspension index.
        for (int i = 0; i < suspensions.Length; i++) { for (int j = 0; j < suspensions[i].childCount; j++) { if (DataManager.player.equippedItems[(int)PartType.Suspension] == j) { suspensions[i].GetChild(j).gameObject.SetActive(true); } else { suspensions[i].GetChild(j).gameObject.SetActive(false); } } }
        // For each part root, child order must match the part indexes used by the equipped items
        // list, because the child index is compared directly with it.
        for (int i = 0; i < chasisRoot.childCount; i++) { if (DataManager.player.equippedItems[(int)PartType.Chasis] == i) { chasisRoot.GetChild(i).gameObject.SetActive(true); } else { chasisRoot.GetChild(i).gameObject.SetActive(false); } }
        for (int i = 0; i < cockpitRoot.childCount; i++) { if (DataManager.player.equippedItems[(int)PartType.Cockpit] == i) { cockpitRoot.GetChild(i).gameObject.SetActive(true); } else { cockpitRoot.GetChild(i).gameObject.SetActive(false); } }
        for (int i = 0; i < engineRoot.childCount; i++) { if (DataManager.player.equippedItems[(int)PartType.Engine] == i) { engineRoot.GetChild(i).gameObject.SetActive(true); } else { engineRoot.GetChild(i).gameObject.SetActive(false); } }



        // Weapon roots use the same index matching; only the child at the equipped index stays
        // active.
        for (int i = 0; i < primaryWeaponsRoot.childCount; i++) { if (DataManager.player.equippedItems[(int)PartType.PrimaryWeapons] == i) { primaryWeaponsRoot.GetChild(i).gameObject.SetActive(true); } else { primaryWeaponsRoot.GetChild(i).gameObject.SetActive(false); } }
        for (int i = 0; i < secondaryWeaponsRoot.childCount; i++) { if (DataManager.player.equippedItems[(int)PartType.SecondaryWeapons] == i) { secondaryWeaponsRoot.GetChild(i).gameObject.SetActive(true); } else { secondaryWeaponsRoot.GetChild(i).gameObject.SetActive(false); } }
        for (int i = 0; i < jetpackRoot.childCount; i++) { if (DataManager.player.equippedItems[(int)PartType.Jetpack] == i) { jetpackRoot.GetChild(i).gameObject.SetActive(true); } else { jetpackRoot.GetChild(i).gameObject.SetActive(false); } }
        for (int i = 0; i < propsRoot.childCount; i++) { if (DataManager.player.equippedItems[(int)PartType.Props] == i) { propsRoot.GetChild(i).gameObject.SetActive(true); } else { propsRoot.GetChild(i).gameObject.SetActive(false); } }

        // Finds the equipped combustion colour and copies it onto the first two thrusters only, so
        // thrusters needs at least two entries; an index beyond the colour list leaves the colours
        // unchanged.
        for (int i = 0; i < S_PrefabManager.instance.fumesColors.Length; i++)
        {
            if (DataManager.player.equippedItems[(int)PartType.Combustion] == i)
            {
                var col1 = thrusters[0].colorOverLifetime;
                col1.color = S_PrefabManager.instance.fumesColors[i];
                var col2 = thrusters[1].colorOverLifetime;
                col2.color = S_PrefabManager.instance.fumesColors[i];
                break;
            }
        }


        // Prop 0 gives a direct bonus: with topSpeed 30 and torque 50 they become 34.5 and 57.5,
        // and jetpack charge rises by 0.1 seconds.
        if (DataManager.player.equippedItems[(int)PartType.Props] == 0)
        {
            stats.jetpackCharge += 0.1f;
            stats.topSpeed *= 1.15f;
            stats.torque *= 1.15f;
        }

        // Prop 1 enables radar lines and the radar sound in RegisterEnemy.
        if(DataManager.player.equippedItems[(int)PartType.Props] == 1)
        {
            hasRadar = true;
        }
        else
        {
            hasRadar = false;
        }

        // Prop 2 enables the shield and starts it ready, with a zero cooldown and the particle
        // system playing.
        if(DataManager.player.equippedItems[(int)PartType.Props] == 2)
        {
            hasShield = true;
            shieldSystem.Play();
            shieldCooldown = 0;
        }
        else
        {
            hasShield = false;
            shieldSystem.Stop();
        }

        // Converts the summed stats into physics values. For example, torque 10 gives motorTorque
        // 100, topSpeed 30 gives maxSpeed 5 + 10 = 15, and handling 4 gives angularDrag 4.
        rb.mass = stats.mass;
        motorTorque = stats.torque * 10;
        maxSpeed = 5 + stats.topSpeed / 3.0f;
        rb.angularDrag = 2 + stats.handling / 2;
        jetPackCharge = stats.jetpackCharge;
        jetPackCooldown = stats.jetpackCooldown;
        // Restores hit points to the full summed value, so a refresh also heals the car fully.
        hitPoints = stats.hitPoints;
        RefreshEquippedFlag();
    }

    /// <summary>
    /// Reads the equipped flag index straight into the flag texture list, so that index must be
    /// within the list's range.
    /// </summary>
    public void RefreshEquippedFlag()
    {
        // The flags slot indexes the flag texture list directly.
        Texture flag = S_PrefabManager.instance.flags[DataManager.player.equippedItems[(int)PartType.Flags]];
        // Changes the texture on flagMaterial itself, so every renderer using this material shows
        // the new flag.
        flagMaterial.SetTexture("_MainTex", flag);
    }

    /// <summary>
    /// Adds the stats of eight slots to the running total; props, flags and combustion are not
    /// summed here. stats is not cleared first, so calling it again without UnequipAll counts each
    /// part twice.
    /// </summary>
    public void EquipAll()
    {
        // TIRES
        S_ItemStats itemStats = S_PrefabManager.instance.GetPart(PartType.Tires, DataManager.player.equippedItems[(int)PartType.Tires]).GetComponent<S_ItemStats>();
        EquipItem(itemStats, PartType.Tires, DataManager.player.equippedItems[(int)PartType.Tires]);

        // SUSPENSIONS
        itemStats = S_PrefabManager.instance.GetPart(PartType.Suspension, DataManager.player.equippedItems[(int)PartType.Suspension]).GetComponent<S_ItemStats>();
        EquipItem(itemStats, PartType.Suspension, DataManager.player.equippedItems[(int)PartType.Suspension]);

        // CHASIS
        itemStats = S_PrefabManager.instance.GetPart(PartType.Chasis, DataManager.player.equippedItems[(int)PartType.Chasis]).GetComponent<S_ItemStats>();
        EquipItem(itemStats, PartType.Chasis, DataManager.player.equippedItems[(int)PartType.Chasis]);

        // COCKPIT
        itemStats = S_PrefabManager.instance.GetPart(PartType.Cockpit, DataManager.player.equippedItems[(int)PartType.Cockpit]).GetComponent<S_ItemStats>();
        EquipItem(itemStats, PartType.Cockpit, DataManager.player.equippedItems[(int)PartType.Cockpit]);

        // ENGINE
        itemStats = S_PrefabManager.instance.GetPart(PartType.Engine, DataManager.player.equippedItems[(int)PartType.Engine]).GetComponent<S_ItemStats>();
        EquipItem(itemStats, PartType.Engine, DataManager.player.equippedItems[(int)PartType.Engine]);

        // PRIMARY WEAPONS
        itemStats = S_PrefabManager.instance.GetPart(PartType.PrimaryWeapons, DataManager.player.equippedItems[(int)PartType.PrimaryWeapons]).GetComponent<S_ItemStats>();
        EquipItem(itemStats, PartType.PrimaryWeapons, DataManager.player.equippedItems[(int)PartType.PrimaryWeapons]);

        // SECONDARY WEAPONS
        itemStats = S_PrefabManager.instance.GetPart(PartType.SecondaryWeapons, DataManager.player.equippedItems[(int)PartType.SecondaryWeapons]).GetComponent<S_ItemStats>();
        EquipItem(itemStats, PartType.SecondaryWeapons, DataManager.player.equippedItems[(int)PartType.SecondaryWeapons]);

        // JETPACK
        itemStats = S_PrefabManager.instance.GetPart(PartType.Jetpack, DataManager.player.equippedItems[(int)PartType.Jetpack]).GetComponent<S_ItemStats>();
        EquipItem(itemStats, PartType.Jetpack, DataManager.player.equippedItems[(int)PartType.Jetpack]);
    }

    /// <summary>
    /// Subtracts the same eight parts as EquipAll, then zeroes every stat field, so the total ends
    /// at zero even if the subtractions leave float drift or the equipped indexes changed
    /// meanwhile.
    /// </summary>
    public void UnequipAll()
    {
        // TIRES
        S_ItemStats itemStats = S_PrefabManager.instance.GetPart(PartType.Tires, DataManager.player.equippedItems[(int)PartType.Tires]).GetComponent<S_ItemStats>();
        UnequipItem(itemStats, PartType.Tires);

        // SUSPENSIONS
        itemStats = S_PrefabManager.instance.GetPart(PartType.Suspension, DataManager.player.equippedItems[(int)PartType.Suspension]).GetComponent<S_ItemStats>();
        UnequipItem(itemStats, PartType.Suspension);

        // CHASIS
        itemStats = S_PrefabManager.instance.GetPart(PartType.Chasis, DataManager.player.equippedItems[(int)PartType.Chasis]).GetComponent<S_ItemStats>();
        UnequipItem(itemStats, PartType.Chasis);

        // COCKPIT
        itemStats = S_PrefabManager.instance.GetPart(PartType.Cockpit, DataManager.player.equippedItems[(int)PartType.Cockpit]).GetComponent<S_ItemStats>();
        UnequipItem(itemStats, PartType.Cockpit);

        // ENGINE
        itemStats = S_PrefabManager.instance.GetPart(PartType.Engine, DataManager.player.equippedItems[(int)PartType.Engine]).GetComponent<S_ItemStats>();
        UnequipItem(itemStats, PartType.Engine);

        // PRIMARY WEAPONS
        itemStats = S_PrefabManager.instance.GetPart(PartType.PrimaryWeapons, DataManager.player.equippedItems[(int)PartType.PrimaryWeapons]).GetComponent<S_ItemStats>();
        UnequipItem(itemStats, PartType.PrimaryWeapons);

        // SECONDARY WEAPONS
        itemStats = S_PrefabManager.instance.GetPart(PartType.SecondaryWeapons, DataManager.player.equippedItems[(int)PartType.SecondaryWeapons]).GetComponent<S_ItemStats>();
        UnequipItem(itemStats, PartType.SecondaryWeapons);

        // JETPACK
        itemStats = S_PrefabManager.instance.GetPart(PartType.Jetpack, DataManager.player.equippedItems[(int)PartType.Jetpack]).GetComponent<S_ItemStats>();
        UnequipItem(itemStats, PartType.Jetpack);

        // The prop bonus from RefreshEquippedItems is not removed by any subtraction above;
        // zeroing the fields here clears it along with everything else.
        stats.handling = 0f;
        stats.hitPoints = 0f;
        stats.jetpackCharge = 0f;
        stats.jetpackCooldown = 0f;
        stats.mass = 0f;
        stats.topSpeed = 0f;
        stats.torque = 0f;
    }

    /// <summary>
    /// Adds the part's stats and records its index in the player data, so the next
    /// RefreshEquippedItems shows that part.
    /// </summary>
    public void EquipItem(S_ItemStats item, PartType type, int index)
    {
        AddStats(item.stats);
        DataManager.player.equippedItems[(int)type] = index;
    }

    /// <summary>
    /// Only subtracts stats; the equipped index and the type argument are left untouched.
    /// </summary>
    public void UnequipItem(S_ItemStats item, PartType type)
    {
        RemoveStats(item.stats);
    }

    /// <summary>
    /// The parameter has the same name as the field, so each line uses this.stats to reach the
    /// running total.
    /// </summary>
    public void AddStats(CarHandling stats)
    {
        this.stats.handling += stats.handling;
        this.stats.jetpackCharge += stats.jetpackCharge;
        this.stats.jetpackCooldown += stats.jetpackCooldown;
        this.stats.mass += stats.mass;
        this.stats.topSpeed += stats.topSpeed;
        this.stats.torque += stats.torque;
        this.stats.hitPoints += stats.hitPoints;
    }

    /// <summary>
    /// Exact mirror of AddStats; pairing each add with a remove of the same item returns the total
    /// to where it was.
    /// </summary>
    public void RemoveStats(CarHandling stats)
    {
        this.stats.handling -= stats.handling;
        this.stats.jetpackCharge -= stats.jetpackCharge;
        this.stats.jetpackCooldown -= stats.jetpackCooldown;
        this.stats.mass -= stats.mass;
        this.stats.topSpeed -= stats.topSpeed;
        this.stats.torque -= stats.torque;
        this.stats.hitPoints -= stats.hitPoints;
    }

    private void Start()
    {
        // Runs after Awake, so jetPackCharge already holds the value derived from the equipped
        // parts and the tank starts full.
        jetPackChargeRemaining = jetPackCharge;
        // Seeds the previous facing so the first airborne step measures a real rotation rather
        // than one against a zero vector.
        lastForwardDir = transform.forward;
        mainCam = Camera.main;
        if (mainCam != null)
        {
            // Expects a PostProcessingBehaviour on the main camera and turns it on or off from the
            // player's ambient occlusion setting.
            mainCam.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled = DataManager.player.AmbientOcclusion;
        }
    }

    private void Update()
    {
        // Replicate wheelmesh position to match with wheel collider for visuals, also match suspension visuals
        if (wheelColliders.Length == wheels.Length && wheelColliders.Length == suspensions.Length)
        {
            // Runs only when all three arrays have the same length; otherwise wheel and suspension
            // visuals stay where they are.
            for (int i = 0; i < wheelColliders.Length; i++)
            {
                Vector3 worldPos;
                Quaternion worldQuat;
                wheelColliders[i].GetWorldPose(out worldPos, out worldQuat);

                wheels[i].SetPositionAndRotation(worldPos, worldQuat);

                // Points each suspension's forward axis from the wheel's current pose toward the
                // suspension's own position, so it follows the wheel as it moves.
                Vector3 suspensionDirection = suspensions[i].transform.position - worldPos;
                Quaternion suspensionRotation = Quaternion.LookRotation(suspensionDirection);

                suspensions[i].rotation = suspensionRotation;
            }
        }

        // Firing and the fall check run only while alive and while a game handler exists; wheel
        // visuals, radar and shield still update otherwise.
        if(state == PlayerState.Default && S_GameHandler.instance != null)
        {
            // SHOOTING

            if (Input.GetKey(KeyCode.Space) || weaponsPressed)
            {
                // Fires every frame the control is held; the else branch stops the weapon every
                // frame it is not.
                ShootPrimary();
            }
            else
            {
                StopPrimary();
            }

            // Either Control key or the on-screen bombs flag fires the secondary weapon.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || bombsPressed)
            {
                ShootSecondary();
            }
            else
            {
                StopSecondary();
            }

            // OUT OF BOUNDS
            if(transform.position.y <= -10)
            {
                // Falling to y = -10 or below kills the car; Die checks the state itself, so it
                // cannot run twice.
                Die();
            }
        }

        // Radar Status
        if (hasRadar)
        {
            // Line i connects the car to enemy i while the car is alive; enemies past index 19 get
            // no line, and lines beyond the enemy count are hidden.
            int enemyCount = enemiesDetected.Count;
            for (int i = 0; i < radarLines.Length; i++)
            {
                if (enemyCount > i && !GetDead())
                {
                    if (!radarLines[i].gameObject.activeSelf)
                    {
                        radarLines[i].gameObject.SetActive(true);
                    }

                    // A fresh two-point array is built per line every frame, from the car to that
                    // enemy.
                    Vector3[] positions = new Vector3[2];
                    positions[0] = transform.position;
                    positions[1] = enemiesDetected[i].transform.position;
                    radarLines[i].SetPositions(positions);
                }
                else
                {
                    if (radarLines[i].gameObject.activeSelf)
                    {
                        radarLines[i].gameObject.SetActive(false);
                    }
                } 
            }
        }

        if (hasShield)
        {
            // Counts down only while the car is alive; after a hit sets the cooldown to 10, the
            // shield returns ten seconds later with its effect and sound.
            if (shieldCooldown > 0 && !GetDead())
            {
                shieldCooldown -= Time.deltaTime;
                if (shieldCooldown <= 0)
                {
                    shieldCooldown = 0;
                    shieldSystem.Play();
                    S_AudioManager.instance.PlayShieldActive();
                }
            }
        }
    }

    private void ToggleThrusters(bool on)
    {
        // Skips redundant work, since FixedUpdate calls this every step.
        if (on == cachedThrustersOn) return;

        cachedThrustersOn = on;
        for (int i = 0; i < thrusters.Length; i++)
        {
            // Particle system modules write straight through to the system, so setting enabled on
            // the local copy takes effect.
            var emission = thrusters[i].emission;
            emission.enabled = on;
        }
    }

    private void ToggleDust(bool on)
    {
        // Dust and the tire sound are switched together, so skidding audio matches the dust
        // emission.
        if (on == cachedDustOn) return;

        if (on)
        {
            if (!tireSound.isPlaying)
            {
                tireSound.Play();
            }
        }
        else
        {
            if (tireSound.isPlaying)
            {
                tireSound.Stop();
            }
        }

        cachedDustOn = on;
        for (int i = 0; i < dust.Length; i++)
        {
            var emission = dust[i].emission;
            emission.enabled = on;
        }
    }

    private void FixedUpdate()
    {
        // The whole driving model is skipped when the car is dead or no game handler exists, which
        // leaves the last wheel torques in place.
        if(state == PlayerState.Default && S_GameHandler.instance != null)
        {
            // Handle Vehicle
            bool isOnGround = false;
            // A wheel counts as rear when its index is 2 or higher; see the note on
            // rearWheelOnGround below.
            bool rearWheelOnGround = false;
            bool hasJumped = false;
            bool hasStomped = false;
            // Each wheel with ground contact keeps or starts a tire trail; a wheel that has lost
            // contact gives its trail back to the pool.
            for (int i = wheelColliders.Length - 1; i >= 0; i--)
            {
                WheelHit hit;
                if (wheelColliders[i].GetGroundHit(out hit))
                {
                    ShowTrail(wheelColliders[i], wheels[i]);
                    isOnGround = true;
                    // rearWheelOnGround is set only when a wheel at index 2 or above has a ground
                    // hit. It gates the dust below, so the collider order matters.
                    if (i >= 2)
                    {
                        rearWheelOnGround = true;
                    }
                }
                else
                {
                    HideTrail(wheelColliders[i]);
                }

            }

            if (isOnGround)
            {
                // The first grounded step after being airborne marks a landing, and the engine
                // sound logic uses it to reset the revs.
                if (!previouslyOnGround)
                {
                    hasStomped = true;
                }

                previouslyOnGround = true;
                // Dust needs a rear wheel down, forward motor torque and a forward speed below 75
                // percent of maxSpeed; at maxSpeed 15 that is up to 11.25. The torque is read
                // before this step sets it, so it reflects the previous step.
                ToggleDust(rearWheelOnGround && wheelColliders[0].motorTorque > 0 && HorizontalSpeed < maxSpeed * 0.75f && HorizontalSpeed > 0);
                // Called on every grounded step, so flip counting and air time restart as soon as
                // any wheel touches.
                TouchDown();
            }
            else
            {
                if (previouslyOnGround)
                {
                    // The first step without contact marks a take-off, and the engine sound logic
                    // uses it to jump the revs.
                    hasJumped = true;
                }

                previouslyOnGround = false;
                airTime += Time.fixedDeltaTime;
                // Adds this step's signed rotation about the world Z axis, measured from the
                // current facing back to the previous one; TouchDown reads the total.
                deltaAngleSinceLaunch += Vector3.SignedAngle(transform.forward, lastForwardDir, Vector3.forward);
                ToggleDust(false);

                // In the air, accelerate tips the car one way only while its angular speed is
                // under 1 radian per second, and decelerate tips it the other way with no such
                // limit.
                if (acceleratePressed)
                {
                    if (rb.angularVelocity.magnitude < 1.0f) 
                    {
                        rb.AddTorque(-Vector3.forward * Time.fixedDeltaTime * stats.handling * 10000);
                    }
                }
                else if (deceleratePressed)
                {
                    rb.AddTorque(Vector3.forward * Time.fixedDeltaTime * stats.handling * 10000);
                }
            }

            // While jump is held and charge remains, the jetpack pushes up each step and resets
            // the cooldown to full, so refilling starts only jetPackCooldown seconds after
            // release.
            if ((Input.GetKey(KeyCode.W) || jumpPressed) && jetPackChargeRemaining > 0)
            {
                S_GameHandler.instance.StartJumping();
                jetPackChargeRemaining -= Time.fixedDeltaTime;
                rb.AddForce(Time.fixedDeltaTime * 100000 * Vector3.up);
                ToggleThrusters(true);
                jetPackCooldownRemaining = jetPackCooldown;
                S_AudioManager.instance.PlayJetpackStart();
            }
            else
            {
                // Refill waits for the cooldown, then adds one second of charge per second, capped
                // at full. With a charge of 1 and a cooldown of 2, an empty tank is full 3 seconds
                // after release.
                if (jetPackCooldownRemaining > 0)
                {
                    jetPackCooldownRemaining -= Time.fixedDeltaTime;
                }
                else if (jetPackChargeRemaining < jetPackCharge)
                {
                    jetPackChargeRemaining += Time.fixedDeltaTime;
                    if(jetPackChargeRemaining > jetPackCharge)
                    {
                        jetPackChargeRemaining = jetPackCharge;
                    }
                }
                ToggleThrusters(false);
                S_AudioManager.instance.PlayJetpackEnd();
            }

            // Motor torque applies only on the ground and below maxSpeed, and a pitch torque grows
            // with speed; at 7.5 of a 15 maxSpeed the pitch factor is 0.5.
            if (acceleratePressed)
            {
                S_GameHandler.instance.StartDriving(); 
                if (HorizontalSpeed < maxSpeed && isOnGround)
                {
                    SetWheelTorque(motorTorque);
                    rb.AddTorque(-Vector3.forward * Mathf.Clamp01(HorizontalSpeed / maxSpeed) * Time.fixedDeltaTime * stats.handling * 4000);
                }
                else
                {
                    SetWheelTorque(0);
                }
            }
            else if (deceleratePressed)
            {
                S_GameHandler.instance.StartDriving();
                // Reversing is allowed down to minus half of maxSpeed, and the pitch torque uses
                // the speed magnitude.
                if (HorizontalSpeed > -maxSpeed / 2.0f && isOnGround)
                {
                    rb.AddTorque(Vector3.forward * Mathf.Clamp01(Mathf.Abs(HorizontalSpeed / maxSpeed)) * Time.fixedDeltaTime * stats.handling * 500);
                    SetWheelTorque(-motorTorque);
                }
                else
                {
                    SetWheelTorque(0);
                }  
            }
            else
            {
                SetWheelTorque(0);
            }

            // These limits override the input torque chosen above. With maxSpeed 15, going above
            // 30 gets reverse torque and going below -7.5 gets forward torque; the motor alone
            // stops at 15, so only other forces reach the upper limit.
            if (HorizontalSpeed > maxSpeed * 2)
            {
                SetWheelTorque(-motorTorque);
            }
            else if (HorizontalSpeed < -maxSpeed / 2.0f)
            {
                SetWheelTorque(motorTorque);
            }


            // Handle engine sound
            if (isOnGround)
            {
                // Time.deltaTime inside FixedUpdate returns the fixed step, so these lerps advance
                // once per physics step. A landing drops the revs to zero before they climb again.
                if(hasStomped)
                {
                    engineReving = 0;
                }
                if (HorizontalSpeed > 0 && acceleratePressed)
                {
                    engineReving = Mathf.Lerp(engineReving, 1, Time.deltaTime * 1.5f);
                }
                else if (HorizontalSpeed < 0 && deceleratePressed)
                {
                    engineReving = Mathf.Lerp(engineReving, 0.75f, Time.deltaTime * 1.5f);
                }
                else
                {
                    engineReving = Mathf.Lerp(engineReving, 0, Time.deltaTime);
                }

                // Pitch eases toward the curve value mapped between the pitch limits. With
                // minimumPitch 0.5, maximumPitch 2 and a curve value of 0.5, the target is 1.25.
                engineSound.pitch = Mathf.Lerp(engineSound.pitch, (enginePitchCurve.Evaluate(engineReving) * (maximumPitch - minimumPitch)) + minimumPitch, Time.deltaTime * 10);
            }
            else
            {
                if(hasJumped)
                {
                    // Take-off sets the revs to full and the pitch to 10 percent above maximum; in
                    // the air the pitch then eases toward the revs mapped linearly, without the
                    // curve.
                    engineReving = 1;
                    engineSound.pitch = maximumPitch * 1.1f;
                }
                else
                {
                    engineReving = Mathf.Lerp(engineReving, 0, Time.deltaTime);
                }

                engineSound.pitch = Mathf.Lerp(engineSound.pitch, (engineReving * (maximumPitch - minimumPitch)) + minimumPitch, Time.deltaTime * 10);
            }

            // Saved last, so the next step's angle covers exactly one step of rotation.
            lastForwardDir = transform.forward;
        }
    }

    /// <summary>
    /// Turns the angle gathered in the air into whole flips. For example, -400 degrees counts one
    /// back flip (-400 + 360 = -40) and no front flip, worth 200 points. Any remainder within ±180
    /// degrees is dropped when the total is reset.
    /// </summary>
    private void TouchDown()
    {
        airTime = 0.0f;
        int backFlipCount = 0;
        while(deltaAngleSinceLaunch < -180)
        {
            backFlipCount++;
            deltaAngleSinceLaunch += 360;
        }

        int frontFlipCount = 0;
        while (deltaAngleSinceLaunch > 180)
        {
            frontFlipCount++;
            deltaAngleSinceLaunch -= 360;
        }


        if(backFlipCount > 0)
        {
            S_GameHandler.instance.UpdateBonuses(BonusType.BackFlip, backFlipCount * 200);
        }

        if(frontFlipCount > 0)
        {
            S_GameHandler.instance.UpdateBonuses(BonusType.FrontFlip, frontFlipCount * 200);
        }

        deltaAngleSinceLaunch = 0;
    }

    public void RampBreak()
    {
        // Sets brake torque 100 on every wheel; within this class brake torque is otherwise set
        // only by Die.
        SetBrakeTorque(100);
    }

    private void SetWheelTorque(float value)
    {
        for (int i = 0; i < wheelColliders.Length; i++)
        {
            wheelColliders[i].motorTorque = value;
        }
    }

    private void SetBrakeTorque(float value)
    {
        for (int i = 0; i < wheelColliders.Length; i++)
        {
            wheelColliders[i].brakeTorque = value;
        }
    }

    #endregion

    #region Public Functions

    public Vector3 Speed
    {
        get
        {
            // Full three-axis velocity, unlike HorizontalSpeed.
            return rb.velocity;
        }
    }

    public float HorizontalSpeed
    {
        get
        {
            // Projecting onto the X axis and restoring the sign gives velocity.x; a velocity of
            // (-3, 5, 0) yields -3.
            return Vector3.Project(rb.velocity, Vector3.right).magnitude * Mathf.Sign(rb.velocity.x);
        }
    }

    public void Damage(float amount)
    {
        // Damage is ignored unless the car is alive.
        if (state == PlayerState.Default)
        {
            // A ready shield absorbs the whole hit, whatever the amount, and starts a 10 second
            // cooldown.
            if(hasShield && shieldCooldown <= 0)
            {
                shieldCooldown = 10;
                shieldSystem.Stop();
            }
            else
            {
                engineReving = 0;
                engineSound.pitch = minimumPitch;

                // A hit equal to or above the remaining hit points kills the car; with 100 left, a
                // hit of 100 calls Die and hitPoints is not lowered.
                if (amount < hitPoints)
                {
                    hitPoints -= amount;
                }
                else
                {
                    Die();
                }
            }
        }
    }

    public void Die()
    {
        // The state check makes the death sequence run only once, even though the fall check,
        // Damage and other callers can all reach it.
        if (state != PlayerState.Dead)
        {
            // Play Games statistics are sent only when the local user is signed in.
            if (Social.Active.localUser.authenticated)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent("EVENT_DEATHS_ID", 1);
                GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_FIRST_BLOOD_ID", null);
            }
            S_GameHandler.instance.HideBossBar();
            engineSound.volume = 0.0f;
            // Cutting angular drag to a twentieth lets the wreck tumble, while the large brake
            // torque locks the wheels.
            rb.angularDrag = rb.angularDrag / 20;
            state = PlayerState.Dead;
            SetWheelTorque(0);
            ToggleThrusters(false);
            ToggleDust(false);
            SetBrakeTorque(10000);
            S_GameHandler.instance.Die();

            // Each child renderer gets a new array of the same length filled with the burnt
            // material, so every submesh turns burnt.
            MeshRenderer[] meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();

            for (int i = 0; i < meshRenderers.Length; i++)
            {
                Material[] newMaterials = new Material[meshRenderers[i].materials.Length];
                for (int j = 0; j < newMaterials.Length; j++)
                {
                    newMaterials[j] = deathBurntMaterial;
                }
                meshRenderers[i].sharedMaterials = newMaterials;
            }

            S_GameHandler.instance.Explosion(transform.position, Vector3.up, 1.0f, ExplosionType.Large, true);
            // Trails are detached so they stop following the wrecked wheels.
            for (int i = 0; i < wheelColliders.Length; i++)
            {
                HideTrail(wheelColliders[i]);
            }
            S_AudioManager.instance.PlayPlayerDeath();
        }
    }

    public void SetWeapon(S_Weapon weapon)
    {
        // A weapon whose slot is neither Primary nor Secondary is ignored.
        if(weapon.slot == WeaponSlot.Primary)
        {
            primaryWeapon = weapon;
        }
        else if (weapon.slot == WeaponSlot.Secondary)
        {
            secondaryWeapon = weapon;
        }
    }

    public bool GetDead()
    {
        return state == PlayerState.Dead;
    }

    public void AddForce(Vector3 force)
    {
        rb.AddForce(force);
    }

    public float JetPackCharge
    {
        // Returns the fraction of jetpack charge used: 0 with a full tank and 1 when empty.
        get { return 1 - jetPackChargeRemaining / jetPackCharge; }
    }

    public float HitPointsPercent
    {
        // Returns the fraction of hit points lost against the summed maximum: 0 at full health.
        get { return 1 - hitPoints / stats.hitPoints; }
    }

    public float SecondaryRatio
    {
        get { return secondaryWeapon == null ? 0 : secondaryWeapon.GetCurrentRatio(); }
    }

    public string SecondaryString
    {
        get { return secondaryWeapon == null ? string.Empty : secondaryWeapon.GetCurrentString(); }
    }

    public float PrimaryRatio
    {
        get { return primaryWeapon == null ? 0 : primaryWeapon.GetCurrentRatio(); }
    }

    public string PrimaryString
    {
        get { return primaryWeapon == null ? string.Empty : primaryWeapon.GetCurrentString(); }
    }

    public float AirTime
    {
        get { return airTime; }
    }

    public List<S_EnemyReaper> EnemiesDetected
    {
        get { return enemiesDetected; }
        // Replacing the list changes what radar, aiming and enemy lookups read from.
        set { enemiesDetected = value; }
    }

    public S_Weapon GetPrimary()
    {
        return primaryWeapon;
    }

    public CarHandling GetStats()
    {
        return stats;
    }

    #region Controls Events

    public void AcceleratePressed()
    {
        // On-screen controls hold each flag until the matching Released call clears it.
        acceleratePressed = true;
    }

    public void AccelerateReleased()
    {
        acceleratePressed = false;
    }

    public void DeceleratePressed()
    {
        deceleratePressed = true;
    }

    public void DecelerateReleased()
    {
        deceleratePressed = false;
    }

    public void JumpPressed()
    {
        jumpPressed = true;
    }

    public void JumpReleased()
    {
        jumpPressed = false;
    }

    public void WeaponsPressed()
    {
        weaponsPressed = true;
    }

    public void WeaponsReleased()
    {
        weaponsPressed = false;
    }

    public void BombsPressed()
    {
        bombsPressed = true;
    }

    public void BombsReleased()
    {
        bombsPressed = false;
    }

    public void ShootPrimary()
    {
        if (primaryWeapon != null)
        {
            // Firing also dismisses a prompt on the tutorial canvas.
            S_TutorialCanvas.instance.HideTutorial(3);
            primaryWeapon.Fire();
        }
    }

    public void ShootSecondary()
    {
        if (secondaryWeapon != null)
        {
            S_TutorialCanvas.instance.HideTutorial(4);
            secondaryWeapon.Fire();
        }
    }

    public void StopPrimary()
    {
        if (primaryWeapon != null)
        {
            // Called every frame the fire control is not held, so weapons must tolerate repeated
            // stop calls.
            primaryWeapon.StopFire();
        }
    }

    public void StopSecondary()
    {
        if (secondaryWeapon != null)
        {
            secondaryWeapon.StopFire();
        }
    }

    #endregion
    
    /// <summary>
    /// If the direction of the weapon is within the cone of the enemy, get a redirect towards enemy.
    /// </summary>
    public Vector3 CorrectEnemyDirection(Vector3 direction, float range)
    {
        // Picks the detected enemy with the smallest angle to direction, in degrees, below range,
        // measured from the car. It returns a vector toward that enemy with the original length,
        // or direction unchanged when none qualifies. A length-10 aim with an enemy 30 degrees off
        // and a range of 45 returns a length-10 vector at that enemy.
        int enemyCount = enemiesDetected.Count;
        float lowestAngle = 360;

        Vector3 targetDirection = direction;

        for (int i = 0; i < enemyCount; i++)
        {
            Vector3 enemyPos = enemiesDetected[i].transform.position;
            Vector3 enemyDirection = (enemyPos - transform.position);
            float angle = Vector3.Angle(enemyDirection, direction);
            if(angle < lowestAngle && angle < range)
            {
                lowestAngle = angle;
                targetDirection = (enemyDirection.normalized) * direction.magnitude;
            }
        }
        return targetDirection;
    }


    /// <summary>
    /// If the direction of the weapon is within the cone of the enemy, get a redirect towards enemy.
    /// </summary>
    public Vector3 CorrectEnemyDirectionWithVelocity(Vector3 origin, Vector3 direction, float range, float speed)
    {
        // Measures angles from origin against the enemy's current position, then leads the chosen
        // enemy by its velocity times travel time (distance / speed). At distance 20 and speed 40
        // that is 0.5 s, so a velocity of (4, 0, 0) adds (2, 0, 0).
        int enemyCount = enemiesDetected.Count;
        float lowestAngle = 360;

        Vector3 targetDirection = direction.normalized;

        int activeEnemy = -1;

        for (int i = 0; i < enemyCount; i++)
        {
            Vector3 enemyPos = enemiesDetected[i].transform.position;
            Vector3 enemyDirection = (enemyPos - origin);
            float angle = Vector3.Angle(enemyDirection, direction);
            if (angle < lowestAngle && angle < range)
            {
                activeEnemy = i;
                lowestAngle = angle;
                if (speed > 0)
                {
                    // Each enemy considered here needs a Rigidbody, because its velocity is read
                    // for the lead.
                    Vector3 movementTranslation = enemiesDetected[activeEnemy].GetComponent<Rigidbody>().velocity;
                    enemyDirection += movementTranslation * (enemyDirection.magnitude / speed);
                }
                targetDirection = (enemyDirection.normalized);
            }
        }
        // The result is a unit direction scaled by speed, so a speed of 0 returns a zero vector.
        return targetDirection * speed;
    }

    public S_EnemyReaper FindRandomActiveEnemy()
    {
        if(enemiesDetected.Count > 0)
        {
            // Integer Random.Range excludes its upper bound, so any index in the list can be
            // picked; an empty list returns null.
            return enemiesDetected[Random.Range(0, enemiesDetected.Count)];
        }

        return null;
    }

    private void ShowTrail(WheelCollider wheel, Transform wheelMesh)
    {
        // A wheel that already owns a trail keeps it; the search stops here.
        for (int i = 0; i < activeTrailwheels.Length; i++)
        {
            if (activeTrailwheels[i] == wheel)
            {
                return;
            }
        }

        // Takes the first inactive pooled trail and records the wheel in the same slot; if all
        // twenty are busy, the wheel gets no trail.
        for (int i = 0; i < tireTrails.Length; i++)
        {
            if (tireTrails[i].activeSelf == false)
            {
                GameObject trail = tireTrails[i];
                trail.GetComponent<S_TireTrack>().SetUp(wheelMesh, wheel.radius);
                activeTrailwheels[i] = wheel;
                break;
            }
        }
    }

    private void HideTrail(WheelCollider wheel)
    {
        // Detaches the wheel's trail and frees its slot; a wheel without a trail is left alone.
        for (int i = 0; i < activeTrailwheels.Length; i++)
        {
            if(activeTrailwheels[i] == wheel)
            {
                tireTrails[i].GetComponent<S_TireTrack>().Detach();
                activeTrailwheels[i] = null;
                break;
            }
        }
    }

    public void RegisterEnemy(S_EnemyReaper enemy)
    {
        // Duplicates are ignored. The radar sound plays only with radar equipped, but the enemy is
        // added either way, so aiming helpers work without radar.
        if (!enemiesDetected.Contains(enemy))
        {
            if (hasRadar)
            {
                S_AudioManager.instance.PlayRadar();
            }
            enemiesDetected.Add(enemy);
        }
    }

    public void UnregisterEnemy(S_EnemyReaper enemy)
    {
        if (enemiesDetected.Contains(enemy))
        {
            // Remove drops the first matching entry, and RegisterEnemy keeps entries unique.
            enemiesDetected.Remove(enemy);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Compares the tag of the collider's root object, so child colliders of environment
        // objects also count; the body touching terrain ends a jump just like a wheel contact.
        if(collision.collider.transform.root.tag == "Environment")
        {
            TouchDown();
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.collider.transform.root.tag == "Environment")
        {
            // Runs on every step of contact, so flip angles cannot build up while the body rests
            // on terrain.
            TouchDown();
        }
    }

    /// <summary>
    /// Calculate damage based off force impact on the car.
    /// </summary>
    private float CalculateImpactForceDamage(float force)
    {
        // Force is divided by 3000 and clamped, so 1500 reads the curve at 0.5 and 6000 reads it
        // at 1.
        return fallingDamageCurve.Evaluate(Mathf.Clamp01(force / 3000));
    }

    public void Heal(float percent)
    {
        // Heals a percentage of the maximum, capped at full; with a maximum of 200, Heal(25) adds
        // 50.
        hitPoints += (percent / 100) * stats.hitPoints;
        hitPoints = Mathf.Min(hitPoints, stats.hitPoints);
    }

    public S_EnemyReaper GetClosestEnemy()
    {
        // Compares squared distances to skip square roots; returns null on an empty list, and on
        // ties keeps the earlier entry.
        int enemyCount = enemiesDetected.Count;
        float distance = 0;
        S_EnemyReaper closestEnemy = null;

        for (int i = 0; i < enemyCount; i++)
        {
            if(closestEnemy == null)
            {
                closestEnemy = enemiesDetected[i];
                distance = (enemiesDetected[i].transform.position - transform.position).sqrMagnitude;
            }
            else
            {
                float testDistance = (enemiesDetected[i].transform.position - transform.position).sqrMagnitude;
                if(testDistance < distance)
                {
                    distance = testDistance;
                    closestEnemy = enemiesDetected[i];
                }
            }
        }
        return closestEnemy;
    }

    #endregion
}
