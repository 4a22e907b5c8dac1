/*
 * The attack hooks for the King enemy, whose controller is on the parent object. Melee and Update
 * do nothing. spawned creates the optional spawn effect with a sound and then marks the state as
 * spawned. spawnSomeOnJump places jumpSpawnObj on the ground plane below the controller and plays
 * the grounded-bomb sound.
 */
using UnityEngine;

public class KingMelee : EnemyMeleeBase
{
	public GameObject SpawnEffect;
	public GameObject jumpSpawnObj;
	
	private bool ifPrepareToBoom;
	private bool ifReadyToBoom;
	public override void Awake()
	{
		_AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
	}

	public override void Melee()
	{
	}
	// Update is called once per frame
	public override void Update () 
	{
	}

	void spawned()
	{
		if (SpawnEffect!=null)
		{
			Instantiate (SpawnEffect, 
			             _AIcontroller.transform.position ,
			             new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)
			             );
			SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
		}
		_AIcontroller.State.IsSpawned = true;
	}

	public void spawnSomeOnJump()
	{
		var spawnpos = _AIcontroller.transform.position;
		spawnpos.y = 0;
		Instantiate(jumpSpawnObj,
		                           spawnpos ,
		                           new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)
		                           );   
		SoundManager.Instance.PlaySoundByName("snd_BombGrounded", transform.position);
	}
	


	public void Reboot()
	{

	}
}
