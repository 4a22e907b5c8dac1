/*
 * The attack and spawn hooks for RandomFlyEnemy, which lives on the parent object. Melee is called
 * by the enemy's fire timer and drops a Bomb on the ground directly below it. spawned creates the
 * spawn effect and sets IsSpawned, which unblocks the enemy's Update. getUp clears the stun and
 * shock flags unless the enemy is frozen.
 */
using UnityEngine;

public class RandomFlyMelee : EnemyMeleeBase
{
	public GameObject SpawnEffect;

	public GameObject Bomb;

	public override void Awake()
	{
		_AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
	}

	// Update is called once per frame
	public override void Update () 
	{
	}


	void getUp()
	{

		if (_AIcontroller.State.IfFrost)
			return;
		_AIcontroller.State.IsStanned = false;
		_AIcontroller.State.IsShocked = false;
	}
	
	void spawned()
	{
		if (SpawnEffect!=null)
		{
			 Instantiate (SpawnEffect, 
			        _AIcontroller.transform.position ,
			        new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)
			        );
			// The spawn sound plays only when the flyer is within range of the player. The effect
			// is created either way.
			if (((RandomFlyEnemy)_AIcontroller).ifInView)
			SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
		}
		_AIcontroller.State.IsSpawned = true;

	}
	
	public override void Melee()
	{
		var spawnpos = _AIcontroller.transform.position;
		// Flattening y to 0 places the bomb on the ground plane, whatever the flyer's height.
		spawnpos.y = 0;
		Instantiate(Bomb,
		                           spawnpos ,
		                           new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)
		                           );
	}
	

	public void Reboot()
	{

	}

	void changeDirection()
	{
		_AIcontroller.GetDirection();
		_AIcontroller.flip();
	}
}
