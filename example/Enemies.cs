// The host's part: the endless terrain of a level, its segments and what spawns on them (enemies, barriers, pickups, the boss).
using UnityEngine;
using B = Example.Build;
using L = Example.LevelScene;

namespace Example
{
    public static class Enemies
    {
        public static S_Terrain Terrain(float fly, float ground, float barrier, float bonus, string bossName, float bossHp)
        {
            S_Terrain t = B.Add<S_Terrain>("Terrain");
            t.tag = "Environment";
            t.gameObject.layer = L.Ground;
            // An empty Segments child under the terrain.
            B.Node("Segments", t.transform);
            // The start segment has no spawn points except bonus ones and is also used as the
            // start ramp.
            t.startingSegment = Segment("StartSegment", 0, false);
            t.segments = new[] { Segment("Flat", 0, true), Segment("Plain", 0, true), Segment("Ramp", 1, true), Segment("Hill", 2, true) };
            // The regular bomber and the boss come from the same Bomber builder; they differ in
            // hit points, score, name, boss name and the boss's doubled scale.
            t.enemies = new[] { Drone(), Bomber("Bomber", 3f, 250, "Reaper Bomber"), Fighter() };
            t.groundEnemies = new[] { RollingMine(), Turret() };
            t.barriers = new[] { MineBarrier() };
            t.bossPrefab = Bomber("Boss", bossHp, 1000, bossName);
            t.bossPrefab.transform.localScale = Vector3.one * 2f;
            t.collectiblePrefab = Collectible();
            t.startRamp = t.startingSegment;
            // The blocker's box is 2 wide, 40 high and 20 deep, then moved in world space to x =
            // -202.
            t.leftBlocker = Box("LeftBlocker", t.transform, Vector3.zero, new Vector3(2f, 40f, 20f)).gameObject;
            t.leftBlocker.transform.position = new Vector3(-202f, 5f, 0f);
            t.chanceToSpawnFlyingEnemy = fly;
            t.chanceToSpawnGroundEnemy = ground;
            t.chanceToSpawnBarrier = barrier;
            t.chanceToSpawnCollectibles = bonus;
            return t;
        }

        static BoxCollider Box(string name, Transform parent, Vector3 center, Vector3 size, float tilt = 0f)
        {
            // Each box is a renderer with a collider, tagged Environment on the ground layer,
            // tilted about z only.
            BoxCollider box = B.Renderer(name, parent).gameObject.AddComponent<BoxCollider>();
            box.transform.localPosition = center;
            box.transform.localRotation = Quaternion.Euler(0f, 0f, tilt);
            box.size = size;
            box.tag = "Environment";
            box.gameObject.layer = L.Ground;
            return box;
        }

        static Transform[] Points(string name, Transform parent, float y, params float[] xs)
        {
            Transform[] p = new Transform[xs.Length];
            for (int i = 0; i < xs.Length; i++)
            {
                p[i] = B.Node(name + i, parent).transform;
                // Points lie on the segment's z = 0 line at the given x values and one shared
                // height; an empty xs gives an empty array.
                p[i].localPosition = new Vector3(xs[i], y, 0f);
            }
            return p;
        }

        // A 100 m piece of ground from x = 0; shape 1 adds a 20 degree ramp, shape 2 a low hill.
        static GameObject Segment(string name, int shape, bool spawns)
        {
            S_TerrainSegment s = B.Add<S_TerrainSegment>(name);
            s.tag = "Environment";
            s.gameObject.layer = L.Ground;
            // The ground box is centred at x 50, y -5 with size 100 by 10, so its top is at y = 0
            // and it spans x 0 to 100.
            Box("Ground", s.transform, new Vector3(50f, -5f, 0f), new Vector3(100f, 10f, 20f));
            if (shape == 1) Box("Ramp", s.transform, new Vector3(51.9f, 3.8f, 0f), new Vector3(25f, 1f, 20f), 20f);
            if (shape == 2) Box("Hill", s.transform, new Vector3(50f, -4.4f, 0f), new Vector3(30f, 10f, 20f), 8f);
            // Segments that do not spawn still get empty point arrays rather than null, so code
            // reading them can loop over nothing.
            s.enemySpawnPoints = Points("Air", s.transform, spawns ? 9f : 0f, spawns ? new[] { 30f, 75f } : new float[0]);
            // Bonus points exist on every segment, spawning or not: x 20, 45 and 80 at height 1.
            s.bonusSpawnPoints = Points("Bonus", s.transform, 1f, 20f, 45f, 80f);
            s.enemyGroundPoints = Points("GroundSpawn", s.transform, 0f, spawns ? new[] { 15f, 90f } : new float[0]);
            s.barrierPoints = Points("Barrier", s.transform, 0f, spawns ? new[] { 95f } : new float[0]);
            S_Rocks rocks = B.Add<S_Rocks>("Rocks", s.transform);
            rocks.transform.localPosition = new Vector3(60f, 0.5f, 4f);
            rocks.gameObject.layer = L.EnemyLayer;
            // The rock collider is a trigger of radius 1.5, so the rocks never block the car
            // physically.
            SphereCollider rock = rocks.gameObject.AddComponent<SphereCollider>();
            rock.isTrigger = true;
            rock.radius = 1.5f;
            rocks.staticMesh = B.Renderer("RocksWhole", rocks.transform).gameObject;
            // The broken mesh is built inactive, so only the whole mesh shows at first.
            rocks.destructibleMesh = B.Renderer("RocksBroken", rocks.transform, false).gameObject;
            return B.Prefab(s.gameObject);
        }

        // An enemy body: tagged Enemy on the enemy layer, with a sensor that notices the car.
        static T Enemy<T>(string name, float radius, float sensor, float hp, int score, bool flying = true) where T : S_EnemyReaper
        {
            GameObject go = B.Node(name);
            go.tag = "Enemy";
            go.layer = L.EnemyLayer;
            Rigidbody rb = go.AddComponent<Rigidbody>();
            // Flying enemies ignore gravity and get drag 1; ground enemies fall and have no drag.
            rb.useGravity = !flying;
            rb.drag = flying ? 1f : 0f;
            go.AddComponent<SphereCollider>().radius = radius;
            B.Renderer("Body", go.transform);
            SphereCollider s = B.Add<SphereCollider>("Sensor", go.transform);
            s.isTrigger = true;
            s.radius = sensor;
            // The sensor is a trigger on its own layer but still tagged Enemy, so a tag check on
            // it answers like the body.
            s.gameObject.layer = L.Sensor;
            s.tag = "Enemy";
            T e = go.AddComponent<T>();
            e.maxHitPoints = hp;
            e.score = score;
            // The hit-point bar sits one unit above the body radius, e.g. 1.6 for the drone's 0.6
            // radius.
            e.hpBarOffset = Vector3.up * (radius + 1f);
            return e;
        }

        static GameObject Drone()
        {
            S_EnemyReaperDrone d = Enemy<S_EnemyReaperDrone>("Drone", 0.6f, 22f, 1f, 100);
            d.alertTime = 1f;
            d.bombDelay = 1.5f;
            d.chaseOffset = new Vector3(6f, 6f, 0f);
            d.retreatingDirection = new Vector3(1f, 1f, 0f);
            d.retreatingDuration = 4f;
            return B.Prefab(d.gameObject);
        }

        static GameObject Bomber(string name, float hp, int score, string bossName)
        {
            S_EnemyReaperBomber b = Enemy<S_EnemyReaperBomber>(name, 1f, 25f, hp, score);
            b.bossName = bossName;
            b.alertTime = 1f;
            b.bombDelay = 0.5f;
            b.bombCooldown = 2f;
            b.bombCapacity = 2;
            b.chaseOffset = new Vector3(4f, 8f, 0f);
            b.retreatingDirection = new Vector3(1f, 1f, 0f);
            b.retreatingDuration = 4f;
            return B.Prefab(b.gameObject);
        }

        static GameObject Fighter()
        {
            S_EnemyReaperFighter f = Enemy<S_EnemyReaperFighter>("Fighter", 0.8f, 25f, 2f, 150);
            f.chaseOffset = new Vector3(0f, 7f, 0f);
            f.retreatingDirection = new Vector3(1f, 1f, 0f);
            return B.Prefab(f.gameObject);
        }

        static GameObject Turret()
        {
            S_EnemyReaperTurret t = Enemy<S_EnemyReaperTurret>("Turret", 0.8f, 30f, 2f, 100, false);
            // The turret ignores physics forces, and its body collider is raised 0.8 so it stands
            // on the ground.
            t.GetComponent<Rigidbody>().isKinematic = true;
            t.GetComponent<SphereCollider>().center = Vector3.up * 0.8f;
            t.turret = B.Renderer("Barrel", t.transform).transform;
            t.turret.localPosition = Vector3.up * 1.6f;
            return B.Prefab(t.gameObject);
        }

        static GameObject RollingMine()
        {
            S_EnemyReaperBomb m = Enemy<S_EnemyReaperBomb>("RollingMine", 0.5f, 20f, 1f, 50, false);
            // The Animator is added empty, with no controller assigned.
            m.anim = m.gameObject.AddComponent<Animator>();
            m.detectedSystem = B.Particles("Detected", m.transform);
            m.movementSpeed = 4f;
            m.spawnOffset = Vector3.up * 0.5f;
            return B.Prefab(m.gameObject);
        }

        // A barrier: two mines stacked under a Destructible parent that holds only the mines.
        static GameObject MineBarrier()
        {
            GameObject root = B.Node("MineBarrier");
            root.tag = "Destructible";
            for (int i = 0; i < 2; i++)
            {
                S_Mine mine = Enemy<S_Mine>("Mine" + i, 0.7f, 20f, 1f, 50, false);
                mine.GetComponent<Rigidbody>().isKinematic = true;
                mine.transform.SetParent(root.transform, false);
                // Mines of radius 0.7 are stacked at 0.7 and 2.1, so the lower spans 0 to 1.4 and
                // the upper 1.4 to 2.8, touching.
                mine.transform.localPosition = Vector3.up * (0.7f + 1.4f * i);
            }
            return B.Prefab(root);
        }

        static GameObject Collectible()
        {
            S_Collectible c = B.Add<S_Collectible>("Collectible");
            c.tag = "Collectible";
            c.gameObject.layer = L.Pickups;
            SphereCollider s = c.gameObject.AddComponent<SphereCollider>();
            s.isTrigger = true;
            s.radius = 1.2f;
            c.collectibleHolder = B.Node("Holder", c.transform).transform;
            c.collectibles = new GameObject[4];
            // One renderer per CollectibleType value 0 to 3, each named from that value.
            for (int i = 0; i < 4; i++) c.collectibles[i] = B.Renderer(((CollectibleType)i).ToString(), c.collectibleHolder).gameObject;
            c.spawnOffset = Vector3.up * 0.5f;
            c.rotationSpeed = 90f;
            return B.Prefab(c.gameObject);
        }
    }
}
