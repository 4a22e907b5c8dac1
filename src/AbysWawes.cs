using System;
using UnityEngine;

/// <summary>
/// What an abyss room holds, set on the wave prefab that AbbysManager spawns as the room manager:
/// absorbers, traps, a svetofor, and the enemy waves in order.
/// </summary>
public class AbysWawes : MonoBehaviour
{
	public int absorbNum;
	public AbbysTrap[] abbysTraps;
	public bool ifSvetofor;

	[Space(10)]
	public AbbysWave[] allAbbysWaves;
}

[Serializable]
public class AbbysTrap
{
	public TrapEnum trapObj;
	public int count;
}

/// <summary>
/// One wave. It is released spawnTimer seconds after the previous one when spawnTimer is positive;
/// otherwise, with ifSpawnAfterPrevWave, once the room is clear, and without it once no more than
/// SpawnIfenemyLeftNum enemies are left.
/// </summary>
[Serializable]
public class AbbysWave
{
	public AbbysWaveEnemy[] oneAbbysWave;
	public float spawnTimer;
	public bool ifSpawnAfterPrevWave = true;
	public int SpawnIfenemyLeftNum;
}

[Serializable]
public class AbbysWaveEnemy
{
	public EnemyesEnum enemyObj;
	public int count;
}
