// The host's part: the patrol car as a scene holds it; its forward is world +x, the way the level runs.
using System;
using UnityEngine;
using B = Example.Build;

namespace Example
{
    public static class Car
    {
        /// <summary>
        /// Layer is used for the car's root and WeakpointLayer for its weakpoint trigger.
        /// </summary>
        public const int Layer = 8, WeakpointLayer = 13;
        /// <summary>
        /// The index of each name is the kind passed to Weapon, so its order must match the switch
        /// there: 0 is the machine gun and anything past 5 falls to the scanner.
        /// </summary>
        public static readonly string[] Weapons = { "MachineGun", "Laser", "RocketLauncher", "HomingLauncher", "RollingBomb", "AutoTurret", "Scanner" };

        /// <summary>
        /// Reads how many variants of a part the prefab manager holds, taking its static instance
        /// first and otherwise searching the scene. With no manager, a null array or an empty one,
        /// it answers 4, so the car always gets at least one blank per part.
        /// </summary>
        static int Count(Func<S_PrefabManager, GameObject[]> parts)
        {
            S_PrefabManager pm = S_PrefabManager.instance != null ? S_PrefabManager.instance : UnityEngine.Object.FindObjectOfType<S_PrefabManager>();
            GameObject[] a = pm != null ? parts(pm) : null;
            return a != null && a.Length > 0 ? a.Length : 4;
        }

        // A root with one blank child per part; the car shows the equipped one.
        static Transform Parts(string name, Transform parent, int count)
        {
            Transform root = B.Node(name, parent).transform;
            // Children are named from the part name plus the index, e.g. Wheel0 gets Wheel00 to
            // Wheel03 when the count is 4.
            for (int i = 0; i < count; i++) B.Renderer(name + i, root);
            return root;
        }

        static ParticleSystem[] Systems(string name, Transform parent, int count, Vector3 at)
        {
            ParticleSystem[] s = new ParticleSystem[count];
            for (int i = 0; i < count; i++)
            {
                s[i] = B.Particles(name + i, parent);
                // Systems alternate sides: even indices sit 0.5 right of at, odd ones 0.5 left, so
                // a count of 2 gives one of each.
                s[i].transform.localPosition = at + new Vector3(i % 2 == 0 ? 0.5f : -0.5f, 0f, 0f);
            }
            return s;
        }

        // A weapon under its root: its launch point's up points along the car's forward (the homing launcher's up and forward).
        static S_Weapon Weapon(int kind, Transform root, S_Car car, WeaponSlot slot)
        {
            GameObject go = B.Node(Weapons[kind], root);
            GameObject launch = B.Node("Launch", go.transform);
            launch.transform.localPosition = new Vector3(0f, 0f, 1f);
            // Euler x 90 turns the launch point's local up onto the weapon's forward; kind 3, the
            // homing launcher, is tilted only 45 degrees, so its up lies halfway between up and
            // forward.
            launch.transform.localRotation = Quaternion.Euler(kind == 3 ? 45f : 90f, 0f, 0f);
            ParticleSystem fire = B.Particles("Gunfire", launch.transform);
            S_Weapon w;
            switch (kind)
            {
                case 0: w = go.AddComponent<S_MachineGun>(); ((S_MachineGun)w).launchTransform = launch; ((S_MachineGun)w).gunfireOriginSystem = fire; break;
                case 1:
                    S_LaserGun l = go.AddComponent<S_LaserGun>();
                    l.launchTransform = launch.transform; l.gunfireOriginSystem = fire; l.gunfireTargetSystem = B.Particles("LaserHit", go.transform); w = l; break;
                case 2: w = go.AddComponent<S_RocketLauncher1>(); ((S_RocketLauncher1)w).launchTransform = launch; break;
                case 3:
                    S_RocketLauncherHoming h = go.AddComponent<S_RocketLauncherHoming>();
                    h.launchTransform = launch;
                    // The number of missile meshes comes from bombsCapacity as the freshly added
                    // component holds it, one Missile renderer for each slot.
                    h.visualMesh = new GameObject[h.bombsCapacity];
                    for (int i = 0; i < h.visualMesh.Length; i++) h.visualMesh[i] = B.Renderer("Missile" + i, go.transform).gameObject;
                    w = h; break;
                case 4: w = go.AddComponent<S_RollingBomb>(); ((S_RollingBomb)w).launchTransform = launch; ((S_RollingBomb)w).gunfireOriginSystem = fire; break;
                case 5: w = go.AddComponent<S_AutoTurret>(); ((S_AutoTurret)w).launchTransform = launch; ((S_AutoTurret)w).gunfireOriginSystem = fire; break;
                // The scanner has no launch point in use and no gunfire system, only a Dish
                // renderer that is given to it as the rotating part.
                default: w = go.AddComponent<S_Scanner>(); ((S_Scanner)w).rotatingPart = B.Renderer("Dish", go.transform).transform; break;
            }
            // Owner and slot are set after the switch, so every kind gets them the same way.
            w.owner = car;
            w.slot = slot;
            return w;
        }

        /// <summary>Sets up the car under parent at a position; the root is tagged Player.</summary>
        public static S_Car Build(Transform parent, Vector3 position)
        {
            GameObject root = B.Node("Car", parent);
            root.tag = "Player";
            root.layer = Layer;
            root.transform.position = position;
            // A yaw of 90 degrees turns the car's local +z onto world +x, the direction the level
            // runs.
            root.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Rigidbody rb = root.AddComponent<Rigidbody>();
            rb.mass = 100f;
            // Freezing z position and x and y rotation keeps the car in the x–y plane, free to
            // roll only about the world z axis.
            rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            CapsuleCollider body = root.AddComponent<CapsuleCollider>();
            // Direction 2 lays the 3 m capsule along local z, the car's length.
            body.direction = 2;
            body.radius = 0.5f;
            body.height = 3f;
            AudioSource engine = root.AddComponent<AudioSource>();
            engine.clip = AudioClip.Create("Engine", 44100, 1, 44100, false);
            engine.loop = true;
            engine.playOnAwake = false;
            S_Car car = root.AddComponent<S_Car>();
            Transform t = root.transform;

            // Tire and spring counts are read once and used for all four wheels.
            int tires = Count(p => p.tirePrefabs), springs = Count(p => p.suspensionPrefabs);
            car.wheelColliders = new WheelCollider[4];
            car.wheels = new Transform[4];
            car.suspensions = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                // Wheels are placed by index: 0 front right (0.6, -0.3, 1), 1 front left, 2 rear
                // right (0.6, -0.3, -1), 3 rear left; the suspension sits 0.3 above each.
                Vector3 at = new Vector3(i % 2 == 0 ? 0.6f : -0.6f, -0.3f, i < 2 ? 1f : -1f);
                WheelCollider wc = B.Add<WheelCollider>("WheelCollider" + i, t);
                wc.transform.localPosition = at;
                wc.radius = 0.4f;
                car.wheelColliders[i] = wc;
                car.wheels[i] = Parts("Wheel" + i, t, tires);
                car.wheels[i].localPosition = at;
                car.suspensions[i] = Parts("Suspension" + i, t, springs);
                car.suspensions[i].localPosition = at + new Vector3(0f, 0.3f, 0f);
            }
            // Thrusters and dust come two apiece, split left and right by Systems, behind the
            // car's centre.
            car.thrusters = Systems("Thruster", t, 2, new Vector3(0f, 0f, -1.4f));
            car.dust = Systems("Dust", t, 2, new Vector3(0f, -0.6f, -1f));
            car.chasisRoot = Parts("Chasis", t, Count(p => p.chasisPrefabs));
            car.cockpitRoot = Parts("Cockpit", t, Count(p => p.cockpitPrefabs));
            car.engineRoot = Parts("Engine", t, Count(p => p.enginePrefabs));
            car.jetpackRoot = Parts("Jetpack", t, Count(p => p.jetpackPrefabs));
            car.propsRoot = Parts("Props", t, Count(p => p.propsPrefabs));
            car.primaryWeaponsRoot = B.Node("PrimaryWeapons", t).transform;
            car.primaryWeaponsRoot.localPosition = new Vector3(0f, 0.5f, 0.5f);
            car.secondaryWeaponsRoot = B.Node("SecondaryWeapons", t).transform;
            car.secondaryWeaponsRoot.localPosition = new Vector3(0f, 0.6f, -0.5f);
            // All seven weapons are built twice, once under each root, so fourteen weapon objects
            // exist and the car chooses which to show.
            for (int i = 0; i < Weapons.Length; i++)
            {
                Weapon(i, car.primaryWeaponsRoot, car, WeaponSlot.Primary);
                Weapon(i, car.secondaryWeaponsRoot, car, WeaponSlot.Secondary);
            }

            SphereCollider weak = B.Add<SphereCollider>("Weakpoint", t);
            weak.transform.localPosition = new Vector3(0f, 0.9f, 0f);
            weak.radius = 0.3f;
            // The weakpoint is a trigger on its own layer, so it senses contact and does not push
            // the body.
            weak.isTrigger = true;
            weak.gameObject.layer = WeakpointLayer;
            weak.gameObject.AddComponent<S_CarWeakpoint>().owner = car;

            car.shieldSystem = B.Particles("Shield", t);
            car.tireSound = B.Audio("TireSound", t, 1f, true);
            car.flagMaterial = B.Material("Flag");
            // The flag renderer shares the car's flagMaterial, so changing that material recolours
            // the flag.
            B.Renderer("Flag", t).sharedMaterial = car.flagMaterial;
            S_Antenna antenna = B.Add<S_Antenna>("Antenna", t);
            antenna.transform.localPosition = new Vector3(0f, 0.5f, -1.2f);
            antenna.flagRoot = B.Node("AntennaRoot", antenna.transform).transform;
            antenna.flagTop = B.Node("AntennaTop", antenna.flagRoot).transform;
            antenna.flagTop.localPosition = Vector3.up * 2f;
            antenna.flagMesh = B.Renderer("AntennaMesh", antenna.flagRoot).transform;
            // The reference body floats 2 units above the antenna with no gravity and drag 3.
            Rigidbody reference = B.Add<Rigidbody>("AntennaReference", antenna.transform);
            reference.transform.localPosition = Vector3.up * 2f;
            reference.useGravity = false;
            reference.drag = 3f;
            antenna.referenceRigidboy = reference.transform;
            antenna.springForce = 20f;
            car.deathBurntMaterial = B.Material("Burnt");
            car.handlingCurve = B.Line(1f, 3f);
            car.fallingDamageCurve = B.Line(0f, 100f);
            car.enginePitchCurve = B.Line(0f, 1f);
            car.minimumPitch = 0.5f;
            car.maximumPitch = 2f;

            // Built with no parent, so these objects are not children of the car; each is then
            // marked as a prefab.
            GameObject trail = B.Node("TireTrail");
            trail.AddComponent<S_TireTrack>();
            trail.AddComponent<TrailRenderer>();
            car.tireTrailPrefab = B.Prefab(trail);
            car.radarLinePrefab = B.Prefab(B.Add<LineRenderer>("RadarLine").gameObject);
            car.arrowPrefab = B.Prefab(B.Ui("Arrow", null).gameObject);
            return car;
        }
    }
}
