/*
 * A timed blast area. Its collider stays off for BoomTimer seconds, then turns on for DemageTime
 * seconds, and each object on CollisionMask that enters it is hit. Players take Damage and a
 * strong horizontal push, enemies take Damage (or none) and a weaker push, walls take
 * DamageToWall, and MovingObjects are pushed. A coroutine started in Start destroys the object
 * EndTimer seconds later whatever phase it is in, spawning objectAfterDestroy first if one is set.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using UnityEngine.UI;
using System.Collections.Generic;



public class TimerBomb : MonoBehaviour
{
    public LayerMask CollisionMask;

    bool ifBoom = false;
    bool ifEnd = false;


    public int Damage = 0;
	public bool noDemageToEnemy;
	public int DamageToWall = 0;

    public float BoomTimer;
    public float ShockTime = 0.1f;
    public float DemageTime = 1;
    public float EndTimer = 1;

    Collider boxCollider;
    /// <summary>
    /// Passed with every hit. It changes only after the damage window, so all targets hit in one
    /// window get the same value.
    /// </summary>
    float RandomNum;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;
	public Vector3 velosity = Vector3.zero;

    public GameObject HitEffect;

    [Space(5)]
    public GameObject objectAfterDestroy;
    
    [Space(5)]
    [Header("дрожание камеры")]
    public float ShakePower = 0.1f;
    public float ShakeTime = 0.2f;

    float randomNumTimer = 0.3f;
    private void Start()
    {
        RandomNum = UnityEngine.Random.value;
        boxCollider = GetComponent<Collider>();

        // Stays off until the countdown in Update ends.
        boxCollider.enabled = false;
        // The blast sound plays at start only for bombs that leave something behind.
        if(objectAfterDestroy!=null){
            SoundManager.Instance.PlaySoundByName("snd_BombBoom",transform.position);
        }
        StartCoroutine(WaitForRemoveObj());
    }



    private IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(EndTimer);
        if (objectAfterDestroy != null)
            Instantiate(objectAfterDestroy, transform.position, new Quaternion(0f, 0f, 0f, 0f));
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (ifEnd)
        {
            randomNumTimer -= Time.deltaTime;
            if (randomNumTimer < 0)
            {
                randomNumTimer = 0.3f;
                RandomNum = UnityEngine.Random.value;
            }
            return;
        }
        if (ifBoom== true){

			// Once the collider is on, it is left alone, so the disable coroutine starts only
			// once.
			if(boxCollider.enabled){
				return;
			}

        boxCollider.enabled = true;
            StartCoroutine(WaitForDisableCollider());
        }
        else
        {
            // Countdown; the collider turns on the frame after the timer drops below 0.
            BoomTimer -= Time.deltaTime;
            if (BoomTimer < 0)
                ifBoom = true;
        }
    }

	
    private IEnumerator WaitForDisableCollider() {
        yield return new WaitForSeconds(DemageTime);
        
        // ifEnd is set in the same step as the disable, so Update never turns the collider back
        // on.
        ifEnd = true;
        boxCollider.enabled = (false);
    }



    void StartHit()
    {

    }

    void EndHit()
    {
    }
	
    public virtual void OnTriggerEnter(Collider collider)
    {
        // Layer filter: layer 8 is bit 256, and the hit is ignored unless that bit is set in the
        // mask.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;

        HealthPlayer health = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));

        if (health != null)
        {
            var Controller = collider.gameObject.GetComponent<PlayerCotroller>();


            // Only a hit that TakeDamage accepts gets knockback. The push is horizontal and 50
            // times KnockBackForce, up to 25 units for the default 0.5.
            if (health.TakeDamage(Damage, RandomNum, ShockTime, -1))
            {
				velosity = (Controller.transform.position - transform.position).normalized;
				velosity.y = 0;

				Controller.addImpulseFromEnemy(velosity*KnockBackForce*50, RandomNum);
            }
        }


        HealthEnemy Enemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));

        if (Enemy != null)
        {
            var Controller = collider.gameObject.GetComponent<EnemyControllerBase>();


            // Enemies take Damage, or 0 with noDemageToEnemy, and a push of half KnockBackForce
            // without the factor of 50, up to 0.25 for the default.
            if (Enemy.TakeDamage(noDemageToEnemy?0:Damage, RandomNum, ShockTime, -1))
            {
				velosity = (Enemy.transform.position - transform.position).normalized;
				velosity.y = 0;
				
                Controller.addImpulseFromEnemy(velosity * (KnockBackForce *0.5f), RandomNum);
            }
        }

        // The checks are independent, so a collider carrying several of these components is
        // affected by each one.
        WallHP wallHealth = (WallHP)collider.gameObject.GetComponent(typeof(WallHP));

        if (wallHealth != null)
        {
            wallHealth.TakeDamage(DamageToWall, RandomNum, ShockTime, -1);
        }
        MovingObject MovingObject = (MovingObject)collider.gameObject.GetComponent(typeof(MovingObject));

        if (MovingObject != null)
        {

			velosity = (MovingObject.transform.position - transform.position).normalized;
			velosity.y = 0;

			// MovingObjects get the plain KnockBackForce.
			MovingObject.addImpulse(velosity * KnockBackForce,RandomNum);
            
        }
    }
    private void AddShakeEvent()
    {
    }
}
