/*
 * Moves the bomb down by a fixed step each frame until its y drops below zero, then pins it at
 * ground height, turns its trigger box on and destroys it one second later. Only during that
 * second can OnTriggerEnter fire, passing the same random value and shock time to any player,
 * enemy or wall health component on a collider whose layer is in CollisionMask.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FallenBomb : MonoBehaviour
{
	/// <summary>
	/// 决定作用于哪些对象
	/// </summary>
	public LayerMask CollisionMask;

	// 伤害
	public int Damage;
	public int DamageToWall;

	BoxCollider boxCollider;

	private float RandomNum;

	public float speedY = 0.2f;
	Vector3 speed = new Vector3(0, 0, 0);

	bool ifFall = true;

	public float ShockTime = 0.1f;

	void Start ()
	{
		//随机到的数
		RandomNum = Random.value;
		boxCollider = GetComponent<BoxCollider> ();
		// Kept off while falling so nothing is hit in mid-air.
		boxCollider.enabled = false;
		speed = new Vector3 (0, speedY, 0);

	}

	void Update ()
	{
		if (ifFall) {
			transform.position -= speed;
			speedY *= 1.001f;
			// 落到地上
			if (transform.position.y < 0) {
				transform.position = new Vector3 (transform.position.x, 0, transform.position.z);
				//碰撞盒子生效
				ifFall = false;
				boxCollider.enabled = true;
				StartCoroutine (WaitForRemoveObj());
			}
		}

	}
	IEnumerator WaitForRemoveObj()
	{
		yield return new WaitForSeconds (1);
		Destroy (this.gameObject );
	}

	// 判断碰撞
	public virtual void OnTriggerEnter (Collider collider)
	{
		// Bitmask layer test: a collider on layer 8 needs bit 1<<8 = 256 set in the mask, or the
		// hit is ignored.
		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) {
			return;
		}

		HealthPlayer healthPlayer = (HealthPlayer)collider.gameObject.GetComponent (typeof(HealthPlayer));

		//碰到玩家
		if (healthPlayer != null) {
			
			PlayerCotroller player = collider.gameObject.GetComponent<PlayerCotroller> ();
	
			healthPlayer.TakeDamage (Damage, RandomNum, ShockTime, -1,false);
		}

		HealthEnemy healthEnemy = (HealthEnemy)collider.gameObject.GetComponent (typeof(HealthEnemy));
		//碰到敌人
		if (healthEnemy != null) {
			
			EnemyController Enemy = collider.gameObject.GetComponent<EnemyController> ();

			healthEnemy.TakeDamage (Damage, RandomNum, ShockTime, -1,false);
		}
		        
		WallHP wallHealth = (WallHP)collider.gameObject.GetComponent (typeof(WallHP));

		//碰到岩壁
		if (wallHealth != null) {

			wallHealth.TakeDamage (DamageToWall, RandomNum, ShockTime, -1);
		}
	}
}
