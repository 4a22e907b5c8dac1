/*
 * Moves a BaseMagic projectile each frame. On touching a masked layer it damages the first player,
 * enemy or wall health it finds, and destroys itself only when TakeDamage returns true.
 */
using UnityEngine;

public class Bullet : BaseMagic {

	public override void Update () {

		transform.position = transform.position + velosity * speed;
		
		CheckWall ();
	}


	public override void OnTriggerEnter(Collider collider)
	{
		if ((CollisionMask.value&1<<collider.gameObject.layer) == 0) {
			return;
		}

		
		// The checks run player, then enemy, then wall, and each branch returns, so a collider
		// with several health components is damaged once.
		HealthPlayer player = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
		if (player != null) {

			// If this returns false, the bullet stays alive and keeps flying.
			if (player.TakeDamage(Damage, RandomNum,ShockTime,-1,false )) {
				Destroy(gameObject);
			}
			
			return;
			
		}
		
		
		HealthEnemy ene = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
		if (ene != null) {
			
			if (ene.TakeDamage(Damage, RandomNum , ShockTime,-1,false)) {
				Destroy(gameObject); 
			}
			
			return;
			
		}
		
		WallHP wall = (WallHP)collider.gameObject.GetComponent(typeof(WallHP));
		if (wall != null) {
			
			if (wall.TakeDamage(Damage,  RandomNum , ShockTime,-1)) {
				Destroy(gameObject); 
			}
			
			return;
			
		}
		
		
		
	}
	
}
