/*
 * Streams an endless strip of terrain segments along +x from pools built up front. Start fills the
 * pools: five copies of each segment type under the first child, 25 of each flying enemy, ground
 * enemy and barrier type, 15 collectibles and one boss. It then lays out the first pieces. Update
 * tracks how far the car has gone in x past an anchor. Past 300 units it moves the anchor 100
 * units, hides the active segment furthest back and activates a random one ahead. Each activated
 * segment rolls spawns for its points, and running densities pull the rates toward the set
 * chances.
 */
using UnityEngine;

public class S_Terrain : MonoBehaviour
{

    public static S_Terrain instance;
    [Header("Debug")]
    public bool spawnAllSegments;

    [Header("Setup")]
    public GameObject startingSegment;
    public GameObject[] segments;
    public GameObject[] groundEnemies;
    public GameObject[] enemies;
    public GameObject[] barriers;
    public GameObject bossPrefab;
    public GameObject leftBlocker;
    public GameObject startRamp;
    private Transform car;
    public GameObject collectiblePrefab;
    public bool spawnDifferentTerrain = true;
    public bool spawnEnemies = true;
    public bool spawnGroundEnemies = true;
    public bool spawnCollectibles = true;
    public bool spawnBarriers = true;
 
    public float chanceToSpawnGroundEnemy = 0.5f;
    public float chanceToSpawnFlyingEnemy = 0.5f;
    public float chanceToSpawnCollectibles = 0.1f;
    public float chanceToSpawnBarrier = 0.5f;

    /// <summary>
    /// Counts the recycles so far; each new segment is placed at local x (2 + currentIndex) * 100,
    /// just after the last one.
    /// </summary>
    public int currentIndex;
    private Vector3 currentPosition;
    public int seed;
    private float distance;

    /// <summary>
    /// Each pool is one flat array in which type j owns indices j*25 to j*25+24, matching the loops
    /// in GenerateEnemies.
    /// </summary>
    private GameObject[] spawnedEnemies;
    private GameObject[] spawnedGroundEnemies;
    private GameObject[] spawnedCollectibles;
    private GameObject[] spawnedBarriers;
    private GameObject spawnedBoss;

    /// <summary>
    /// These running counts for each spawn kind feed the density values, which carry over across
    /// all segments for the whole run.
    /// </summary>
    int totalGroundSlotsConsidered = 0;
    int totalGroundEnemiesSpawned = 0;
    public float groundEnemyDensity = 0;
    int totalEnemySlotsConsidered = 0;
    int totalEnemiesSpawned = 0;
    public float enemyDensity = 0;
    int totalBarrierSlotsConsidered = 0;
    int totalBarriersSpawned = 0;
    public float barriersDensity = 0;

    void Awake()
    {
        instance = this;
    }

	void Start ()
	{
        car = S_Car._instance.transform;
        currentPosition = car.position;
        spawnedEnemies = new GameObject[enemies.Length * 25];
        spawnedGroundEnemies = new GameObject[groundEnemies.Length * 25];
        spawnedCollectibles = new GameObject[15];
        spawnedBarriers = new GameObject[barriers.Length * 25];


        // The pools must exist before GenerateTerrains, because placing the first segments already
        // draws enemies and collectibles from them.
        GenerateCollectibles();
        GenerateEnemies();
        GenerateTerrains();
	}
	
    #region Monobehavior Functions
	void Update ()
	{
        // Only the x part of the car's horizontal offset from the anchor counts; sideways movement
        // never triggers a recycle.
        distance = Vector3.ProjectOnPlane(S_Car._instance.transform.position - currentPosition, Vector3.up).x;
        if (distance > 300 && !spawnAllSegments)
        {
            // One recycle per frame at most; a jump of 100 units keeps later checks in step with
            // the anchor.
            currentIndex++;
            currentPosition += Vector3.right * 100;
            UpdateTerrains();
        }
	}
    #endregion

    #region Init
    /// <summary>
    /// The container's child order is the index scheme SetupTerrain depends on: the starting
    /// segment at child 0, then the five copies of type j at children j*5+1 to j*5+5.
    /// </summary>
    private void GenerateTerrains()
    {
        //Spawn Start Ramp
        if (startingSegment != null)
        {
            GameObject ss = Instantiate(startingSegment, transform.position, Quaternion.identity);
            ss.SetActive(false);
            ss.transform.SetParent(transform.GetChild(0));
            // Type -1 marks the starting segment, which SetupTerrain always reads from child 0.
            ss.GetComponent<S_TerrainSegment>().Type = -1;
        }

        //Spawn Terrains
        for (int j = 0; j < segments.Length; j++)
        {
            for(int i = 0; i < 5; i++)
            {
                GameObject segment = Instantiate(segments[j], transform.position, Quaternion.identity);
                segment.SetActive(false);
                segment.transform.SetParent(transform.GetChild(0));
                segment.GetComponent<S_TerrainSegment>().Type = j;
            }
        }

        //Place first terrain in position 0
        transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        // The starting piece goes at local x -200, one step behind the first pooled segment at
        // -100.
        transform.GetChild(0).GetChild(0).localPosition = Vector3.right * 100 * -2;
        transform.GetChild(0).GetChild(0).localRotation = Quaternion.identity;

        if (!spawnAllSegments)
        {
            //Spawn the rest of the terrains
            for (int i = 0; i < 4; i++)
            {
                // The second piece, at local x 0, gets the boss at its first enemy spawn point and
                // no regular flying enemies. Random.Range(1, n) on integers never returns type 0.
                if (i == 1 && bossPrefab != null && spawnEnemies) 
                {
                    S_TerrainSegment terrain = SetupTerrain(Vector3.right * 100 * (i - 1), 
                                                            Random.Range(1, segments.Length),
                                                            false);

                    SetupBoss(terrain, spawnedBoss, 0);
                }
                else
                {
                    SetupTerrain(Vector3.right * 100 * (i - 1),
                                 Random.Range(1, segments.Length), 
                                 spawnEnemies);
                }

                
            }
        }
        else
        {
            // This debug path lays every type once, in order, starting from local x -100.
            for (int i = 0; i < segments.Length; i++)
            {
                SetupTerrain(Vector3.right * 100 * (i - 1), i, spawnEnemies);
            }
        }
    }

    private void GenerateEnemies()
    {
        if (spawnEnemies)
        {

            //Generate enemies
            for (int j = 0; j < enemies.Length; j++)
            {
                for (int i = 0; i < 25; i++)
                {
                    GameObject enemy = Instantiate(enemies[j], transform.position, Quaternion.identity);
                    enemy.SetActive(false);
                    spawnedEnemies[j * 25 + i] = enemy;
                    // The 1-based type number is appended to the clone's name.
                    enemy.name += ("" + (j + 1));
                }
            }

            // The boss is built only when flying enemies are on, which matches the check in
            // GenerateTerrains.
            if (bossPrefab != null)
            {
                spawnedBoss = Instantiate(bossPrefab, transform.position, Quaternion.identity);
                spawnedBoss.SetActive(false);
            }
        }

        if (spawnGroundEnemies)
        {

            //Generate enemies
            for (int j = 0; j < groundEnemies.Length; j++)
            {
                for (int i = 0; i < 25; i++)
                {
                    GameObject enemy = Instantiate(groundEnemies[j], transform.position, Quaternion.identity);
                    enemy.SetActive(false);
                    spawnedGroundEnemies[j * 25 + i] = enemy;
                    enemy.name += ("" + (j + 1));
                }
            }
        }

        if (spawnBarriers)
        {
            //Generate barriers
            for (int j = 0; j < barriers.Length; j++)
            {
                for (int i = 0; i < 25; i++)
                {
                    GameObject barrier = Instantiate(barriers[j], transform.position, Quaternion.identity);
                    barrier.SetActive(false);
                    spawnedBarriers[j * 25 + i] = barrier;
                    barrier.name += ("" + (j + 1));
                }
            }
        }
    }

    private void GenerateCollectibles()
    {
        if (spawnCollectibles)
        {
            //Generate Collectibles
            for (int i = 0; i < 15; i++)
            {
                GameObject collectible = Instantiate(collectiblePrefab, transform.position, Quaternion.identity);
                collectible.SetActive(false);
                spawnedCollectibles[i] = collectible;
            }
        }
    }
    #endregion

    #region Core Functions
    private void UpdateTerrains()
    {
        //Disable the terrain that is the most behind

        float lowestX = float.PositiveInfinity;
        // If no piece is active, index 0 is left as the default and hidden anyway.
        int activeIndex = 0;

        for (int i = 0; i < transform.GetChild(0).childCount; i++)
        {
            if (transform.GetChild(0).GetChild(i).gameObject.activeSelf)
            {
                if (transform.GetChild(0).GetChild(i).localPosition.x < lowestX)
                {
                    lowestX = transform.GetChild(0).GetChild(i).localPosition.x;
                    activeIndex = i;
                }
            }
        }

        transform.GetChild(0).GetChild(activeIndex).gameObject.SetActive(false);
        int randomType = Random.Range(1, segments.Length);
        SetupTerrain(Vector3.right * (2 + currentIndex) * 100, randomType, spawnEnemies);


    }

    /// <summary>
    /// Takes the first inactive copy of the given type, moves it to position, rolls spawns on it
    /// and returns it. If all five copies are active, nothing is placed and null is returned.
    /// </summary>
    private S_TerrainSegment SetupTerrain(Vector3 position, int type, bool spawnEnemies)
    {
        // When terrain variety is off, every segment uses type 0, whatever type was asked for.
        if (!spawnDifferentTerrain)
            type = 0;

        //Activate the first free terrain piece from the correct list
        for (int i = 0; i < 5; i++)
        {
            Transform child;
            if (type != -1)
                child = transform.GetChild(0).GetChild(type * 5 + i + 1);
            else
                child = transform.GetChild(0).GetChild(0);

            if (!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
                child.localPosition = position;
                child.localRotation = Quaternion.identity;

                S_TerrainSegment terrainScript = child.GetComponent<S_TerrainSegment>();
                if (spawnEnemies)
                {
                    for (int j = 0; j < terrainScript.enemySpawnPoints.Length; j++)
                    {
                        totalEnemySlotsConsidered++;
                        // The density feedback works like this, with chance 0.5. At a running
                        // density of 0.5 a spawn needs a roll under 0.5. At 0.8 it needs a roll
                        // under 0.2, and at 0 almost any roll spawns. This pulls the long-run rate
                        // toward the chance.
                        if ((Random.value + enemyDensity) / 2f < chanceToSpawnFlyingEnemy)
                        {
                            totalEnemiesSpawned++;
                            SetupEnemy(terrainScript, Random.Range(0, enemies.Length), j);
                        }
                        // The density is recomputed after every slot, spawned or not, as the ratio
                        // over the whole run.
                        enemyDensity = (float)totalEnemiesSpawned/ totalEnemySlotsConsidered;
                    }
                }

                if (spawnGroundEnemies)
                {
                    for (int j = 0; j < terrainScript.enemyGroundPoints.Length; j++)
                    {
                        totalGroundSlotsConsidered++;
                        if ((Random.value + groundEnemyDensity) / 2f < chanceToSpawnGroundEnemy)
                        {
                            totalGroundEnemiesSpawned++;
                            SetupGroundEnemy(terrainScript, Random.Range(0, groundEnemies.Length), j);
                        }
                        groundEnemyDensity = (float)totalGroundEnemiesSpawned / totalGroundSlotsConsidered;
                    }
                }

                if (spawnBarriers)
                {
                    if (barriers.Length > 0)
                    {
                        for (int j = 0; j < terrainScript.barrierPoints.Length; j++)
                        {
                            totalBarrierSlotsConsidered++;
                            if ((Random.value + barriersDensity) / 2f < chanceToSpawnBarrier)
                            {
                                totalBarriersSpawned++;
                                SetupBarrier(terrainScript, Random.Range(0, barriers.Length), j);
                            }
                            barriersDensity = (float)totalBarriersSpawned / totalBarrierSlotsConsidered;
                        }
                    }
                }

                if (spawnCollectibles)
                {
                    // Nesting two ranges favours low indices, and the last point is never picked.
                    // With three points the inner roll gives 0, 1 or 2, and the outer roll returns
                    // 0 for 0 and 1, or 0 or 1 for 2.
                    int bonusSlot = Random.Range(0, Random.Range(0, terrainScript.bonusSpawnPoints.Length));

                    CollectibleType colType = CollectibleType.BonusSmall;

                    // Each branch draws a fresh value. That gives small ½, medium ¼ and large ⅛;
                    // the remaining ⅛ keeps the small default, so small comes to ⅝ in all.
                    if (Random.value < 0.5f)
                        colType = CollectibleType.BonusSmall;
                    else if (Random.value < 0.5f)
                        colType = CollectibleType.BonusMedium;
                    else if (Random.value < 0.5f)
                        colType = CollectibleType.BonusLarge;

                    // The type and slot are rolled every time; only this check decides whether a
                    // collectible appears.
                    if (Random.value < chanceToSpawnCollectibles)
                        SetupCollectible(terrainScript, colType, bonusSlot);
                }
                
                return terrainScript;


            }
        }

        return null;
    }

    private void SetupEnemy(S_TerrainSegment terrain, int type, int slot)
    {
        // Uses the first inactive copy of the type; if all 25 are in use, the slot stays empty.
        for (int i = 0; i < 25; i++)
        {
            if (!spawnedEnemies[type * 25 + i].activeSelf)
            {
                Vector3 offset = spawnedEnemies[type * 25 + i].GetComponent<S_EnemyReaper>().spawnOffset;
                // The height jitter is a float from -1 to +1 on top of the prefab's own
                // spawnOffset.
                spawnedEnemies[type * 25 + i].GetComponent<S_EnemyReaper>().Setup(
                    terrain.enemySpawnPoints[slot].position + Vector3.up * (-1 + Random.Range(0, 2f)) + offset,
                    Random.rotation);
                break;
            }
        }
    }

    private void SetupBoss(S_TerrainSegment terrain, GameObject boss, int slot)
    {
        if (!boss.activeSelf)
        {
            Vector3 offset = boss.GetComponent<S_EnemyReaper>().spawnOffset;
            // The integer Random.Range gives a whole-unit lift from 0 to 7.
            boss.GetComponent<S_EnemyReaper>().Setup(
                terrain.enemySpawnPoints[slot].position + Vector3.up * Random.Range(0, 8) + offset,
                Random.rotation);
        }
    }

    private void SetupGroundEnemy(S_TerrainSegment terrain, int type, int slot)
    {
        for (int i = 0; i < 25; i++)
        {
            if (!spawnedGroundEnemies[type * 25 + i].activeSelf)
            {
                Vector3 offset = spawnedGroundEnemies[type * 25 + i].GetComponent<S_EnemyReaper>().spawnOffset;
                spawnedGroundEnemies[type * 25 + i].GetComponent<S_EnemyReaper>().Setup(
                    terrain.enemyGroundPoints[slot].position + offset,
                    type == 0 ? Quaternion.identity : Quaternion.Euler(0, -90, 0));
                break;
            }
        }
    }

    private void SetupBarrier(S_TerrainSegment terrain, int type, int slot)
    {
        for (int i = 0; i < 25; i++)
        {
            if (!spawnedBarriers[type * 25 + i].activeSelf)
            {
                S_EnemyReaper reaper = spawnedBarriers[type * 25 + i].GetComponent<S_EnemyReaper>();
                // Some barrier prefabs carry the reaper on a child rather than on the root.
                if (reaper == null)
                    reaper = spawnedBarriers[type * 25 + i].GetComponentInChildren<S_EnemyReaper>();

                Vector3 offset = reaper.spawnOffset;
                spawnedBarriers[type * 25 + i].SetActive(false);
                reaper.Setup(
                    terrain.barrierPoints[slot].position + offset,
                    Quaternion.identity);
                // Once parented to the segment, the barrier moves and hides with that segment's
                // hierarchy; SetParent keeps the world position just set.
                spawnedBarriers[type * 25 + i].transform.SetParent(terrain.transform);
                break;
            }
        }
    }

    private void SetupCollectible(S_TerrainSegment terrain, CollectibleType type, int slot)
    {
        // Uses the first of the 15 collectibles that is inactive; if none is free, nothing spawns.
        for (int i = 0; i < 15; i++)
        {
            if (!spawnedCollectibles[i].activeSelf)
            {
                Vector3 offset = spawnedCollectibles[i].GetComponent<S_Collectible>().spawnOffset;
                spawnedCollectibles[i].GetComponent<S_Collectible>().Setup(
                    terrain.bonusSpawnPoints[slot].position + offset,
                    type);
                break;
            }
        }
    }
    #endregion
}
