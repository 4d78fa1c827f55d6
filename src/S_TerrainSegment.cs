/*
 * Data for one terrain piece: its pool type index and the spawn points the terrain spawner fills.
 */
using UnityEngine;

public class S_TerrainSegment : MonoBehaviour {

    public int Type;
    public Transform[] enemySpawnPoints;
    public Transform[] bonusSpawnPoints;
    public Transform[] enemyGroundPoints;
    public Transform[] barrierPoints;

	
	void Start ()
	{
	}
	
	
	void Update ()
	{
	
	}
}
