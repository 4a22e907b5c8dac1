/*
 * A damage trigger for any collider on a CollisionMask layer. A player takes Damage and, if it
 * lands, is pushed away horizontally with 50 times KnockBackForce. Enemies get the same at plain
 * force unless noDemageToEnemy is set. A WallHP takes DamageToWall; a MovingObject is pushed, or
 * else a usable HitObject takes Damage. RandomNum is rerolled every 0.3 seconds and passed with
 * each hit.
 */
using UnityEngine;

public class TuraWeapon : MonoBehaviour {


    public LayerMask CollisionMask;
    public int Damage;
    public bool noDemageToEnemy;
    public int DamageToWall;


    private float RandomNum;

    public GameObject HitEffect;
    [Space(5)]
    public GameObject objectAfterDestroy;
    public float ShockTime = 0.1f;


    // like a knockback from enemy
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;
    //movement
    public Vector3 velosity = Vector3.zero;

    [Space(5)]
    [Header("дрожание камеры")]
    public float ShakePower = 0.1f;
    public float ShakeTime = 0.2f;


    /// <summary>
    /// Counts down every frame. Once below zero it resets to 0.3 and rerolls RandomNum, so all hits
    /// within one window share a value.
    /// </summary>
    private float randomNumTimer = 0.3f;





    void Start () {
        RandomNum = Random.value;
    }

    void Update()
    {
        randomNumTimer -= Time.deltaTime;
        if(randomNumTimer < 0)
        {
            randomNumTimer = 0.3f;
            RandomNum = Random.value;
        }
    }

	public virtual void OnTriggerEnter (Collider collider) {

      
        // first we check if collision mask contains the game object we are currently hitting
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
			return;
		}
	

		//PLAYER HP
		HealthPlayer playerDamage = collider.gameObject.GetComponent(typeof(HealthPlayer)) as HealthPlayer;
		if(playerDamage != null)
        {
            PlayerCotroller playerController = collider.gameObject.GetComponent<PlayerCotroller>();

			if(playerDamage.TakeDamage(Damage, RandomNum, ShockTime, -1, false))
            {
                velosity = (playerController.transform.position - transform.position).normalized;
                // Zeroing y after normalizing keeps the push flat, but it is shorter than unit
                // length when the heights differ.
                velosity.y = 0f;

                // Scaled by 50 compared with the enemy push, so KnockBackForce 0.5 gives a factor
                // of 25.
                playerController.addImpulseFromEnemy(velosity * KnockBackForce * 50, RandomNum);
            }
            
        }

        if (!noDemageToEnemy)
        {


            
            //ENEMY HP
		    HealthEnemy enemyDamage = collider.gameObject.GetComponent(typeof(HealthEnemy)) as HealthEnemy;
		    if(enemyDamage != null)
            {
                EnemyControllerBase enemControll = collider.gameObject.GetComponent<EnemyControllerBase>();

			    if(enemyDamage.TakeDamage(noDemageToEnemy? 0 : Damage, RandomNum, ShockTime, -1, false))
                {

                        velosity = (enemyDamage.transform.position - transform.position).normalized;
                        velosity.y = 0f;

                        enemControll.addImpulseFromEnemy(velosity * KnockBackForce, RandomNum, 0);
			    }
            }
        }

        // ouch, something got hurt
        WallHP wallDamage = collider.gameObject.GetComponent(typeof(WallHP)) as WallHP;
		// These checks run one after another, so a collider with several of these components gets
		// each effect.
		if(wallDamage != null)
        {
			wallDamage.TakeDamage(DamageToWall, RandomNum, ShockTime, -1);
		}

        MovingObject movingObject = collider.gameObject.GetComponent(typeof(MovingObject)) as MovingObject;
        if (movingObject != null)
        {

            velosity = (movingObject.transform.position - transform.position).normalized;
            velosity.y = 0f;

            movingObject.addImpulse(velosity * KnockBackForce, RandomNum);
        }
        else
        {
            // A HitObject is considered only when the collider has no MovingObject.
            HitObject hitObject = collider.gameObject.GetComponent(typeof(HitObject)) as HitObject;
            if (hitObject != null && hitObject.ifUsable)
            {
                if (hitObject.TakeDamage(Damage, RandomNum, ShockTime, 0, false))
                {
                }

            }
        }

       
    }

    private void AddShakeEvent()
    {

        GameManager.Instance.Camera.addShake("redHit");
    }

}
