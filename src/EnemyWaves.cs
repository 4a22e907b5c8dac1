/*
 * Inspector-only wave settings: spawn timer, enemies-left threshold, enemy list and previous-wave
 * gating.
 */
using UnityEngine;

public class EnemyWaves : MonoBehaviour 
{
	public float spawnTimer;
	public int SpawnIfenemyLeftNum;
	public EnemyControllerBase[] enemyes;
	[Space(10)]
	public bool ifSpawnAfterPrevWave = true;

	void Start () 
	{
		
	}
	

	void Update () 
	{
		
	}
}
