/*
 * A player weapon hitbox. RotateBullet sets its direction, optionally snapping it toward a spawned
 * enemy in the current room, stores the unit velocity and yaw, and rolls a new RandomNum. On
 * trigger entry by a collider on a CollisionMask layer that is not Owner, damage comes from
 * GameManager for colorNum. Enemies can take a doubled critical hit, are knocked back and get a
 * hit effect drawn above their sprite. Usable HitObjects take damage, and other targets fall
 * through to a wall hit or a push. Each hit that lands adds weapon experience for colorNum.
 */
using UnityEngine;

public class LorlabexWeapon : MonoBehaviour {

	
	public LayerMask CollisionMask;
	//damage
	[Space(5)]
    [Header("уровн и затраты")]
    public int Damage;
    public int attackNum;
    public int StaminaCost = 15;

    [Header("щокирует врага на время")]
    public float ShockTime = 0.1f;


	// like a knockback from enemy
	[Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;
    //rush player forward while hitosh
    [Space(10)]
    [Header("движение игрока при ударе")]
	public float RushFrontForce;
	//FX instantions

	[Space(10)]
	public GameObject SlashEffect;
	public GameObject PreSlashEffect;
	public GameObject HitEffect;	
    public GameObject HitEffect_Big;

    public GameObject SparcleEffect;

	[Space(5)]
    [Header("дрожание камеры")]
	public float ShakePower = 0.1f;
	public float ShakeTime = 0.2f;
	//movement
	public GameObject Owner;
	private float RandomNum;
    public Vector3 velosity =  Vector3.zero;
    //sprites
	public float TargetAngle;
    public bool ifAutoTarget;
    public bool ifProportionalKick;
    public int colorNum=0;


    public void doSlash()
    {

    }

    public void SetRandomNum()
    {
        // Rerolled on each RotateBullet, so every target hit by one swing gets the same value.
        RandomNum = Random.value;
    }
    
	public void RotateBullet (Vector3 someVec) {

        if (ifAutoTarget)
        {
            someVec = AutoTargetting(someVec);
        }
        velosity = someVec.normalized;
		//Determine the target angle				
		TargetAngle = Vector3.Angle(new Vector3(1,0,0), someVec);
		if (someVec.z > 0.0f)TargetAngle = -TargetAngle;
		//rotate the thing

		transform.rotation = new Quaternion(0,0,0,0);
		transform.Rotate(0,TargetAngle,0);
		//set random num 
		SetRandomNum();
	}

    private Vector3 AutoTargetting(Vector3 someVec)
    {
        // Takes the first spawned enemy in array order whose direction is under 20 degrees off the
        // aim, not the nearest one. For example, aim (1,0,0) with an enemy offset (3,0,1) is about
        // 18.4 degrees off, so the aim snaps to it.
        EnemyControllerBase[] targetList = GameManager.Instance.roomManager.enemyes;

        Vector3 vec = someVec.normalized;

        Vector3 toTargetVec;
        float AngleDif;

        for (int i = 0; i < targetList.Length; i++)
        {
            if(targetList[i].State != null && targetList[i].State.IsSpawned) {
                toTargetVec = targetList[i].transform.position - transform.position;
                toTargetVec = toTargetVec.normalized;

                AngleDif = Vector3.Angle(toTargetVec, vec);

                if (Mathf.Abs(AngleDif) < 20)
                {
                    someVec = toTargetVec;
                    break;
                }
            }
        }

        return someVec;
    }

    // collider destroy or push
    public virtual void OnTriggerEnter(Collider collider)
    {
        // first we check if collision mask contains the game object we are currently hitting
        if ((CollisionMask.value & (1 << collider.gameObject.layer) )== 0)
        {
            return;
        }

        bool ifOwner = collider.gameObject == Owner;

        // we dont wan't a rocket to explode when touching the object that shot it
        if (ifOwner)
        {
            return;
        }

        // damage
        int damaToDo = Damage;
        // The damage dealt is the value GameManager gives for this colorNum.
        damaToDo = GameManager.Instance.GetWeaponDamage(colorNum);

        

        CanTakeDamage damageComponent = collider.gameObject.GetComponent(typeof(CanTakeDamage)) as CanTakeDamage;
        
        // ouch, something got hurt
        if (damageComponent != null)
        {
            // casting to healthEnemy
            if (damageComponent is HealthEnemy)
            {
                float playerDirLocX = Mathf.Sign(transform.gameObject.transform.parent.transform.localScale.x); // player looking to right(1)/left(-1)
                EnemyControllerBase enemControll = collider.gameObject.GetComponent<EnemyControllerBase>();


                int signNum = 1;
                // A 4% chance of a critical hit, never for colorNum 1: damage doubles and the sign
                // flips, so 10 becomes -20 when passed to TakeDamage. signNum also selects the big
                // hit effect.
                if (Random.value < 0.04f && colorNum != 1) {
                     				
					damaToDo *= 2;
					signNum = -1;
                }

                if (damageComponent.TakeDamage(damaToDo * signNum , RandomNum, ShockTime, colorNum, false))
                {
                    GameManager.Instance.AddWeaponExpa(colorNum, 1);

                    Vector3 deff = collider.gameObject.transform.position - transform.position;
                    float kickForce = KnockBackForce;

                    // Proportional knockback scales with distance over 4 units. KnockBackForce 0.5
                    // at distance 1 gives (1 - 1/4) * 0.5 = 0.375. A negative force grows with
                    // distance instead, so -0.5 at distance 2 gives 2/4 * -0.5 = -0.25.
                    if (ifProportionalKick)
                    {
                        if (KnockBackForce < 0)
                        {
                            kickForce = deff.magnitude / 4 * KnockBackForce;
                        } else if (KnockBackForce > 0)
                        {
                            kickForce = (1 - deff.magnitude / 4) * KnockBackForce;
                        }
                    }

                    // The push direction blends the unit travel direction with the raw offset, so
                    // for a farther enemy the offset weighs more.
                    enemControll.addImpulseFromEnemy((velosity + deff).normalized * kickForce, RandomNum, 0);
                    GameObject HitEffectCurrent;
                    if (signNum == -1)
                    {
                        HitEffectCurrent = Instantiate(HitEffect_Big, collider.gameObject.transform.position + Vector3.up * 1, new Quaternion(0, 1, 0, Random.Range(0, 3.14f)));
                    }
                    else
                    {
                        HitEffectCurrent = Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1, new Quaternion(0, 1, 0, Random.Range(0, 3.14f)));
                    }
                    SortHitEff(collider, HitEffectCurrent);
                }
                // Enemies never reach the wall or moving-object checks below, whether or not the
                // hit landed.
                return;

            } else if( damageComponent is HitObject)
            {
                if (((HitObject)damageComponent).ifUsable) {
                    if( damageComponent.TakeDamage(damaToDo, RandomNum, ShockTime, colorNum, false))
                    {
                        GameManager.Instance.AddWeaponExpa(colorNum, 1);
                        Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1, new Quaternion(0, 1, 0, Random.Range(0, 3.14f)));
                    }
                }
                // HitObjects stop here too, including unusable ones, which take no damage.
                return;

            } else {

                // Other damageable objects continue to the wall and moving-object checks.
                damageComponent.TakeDamage(damaToDo, RandomNum, ShockTime, colorNum, false);
            }

		}

        // A WallHP takes the hit first; MovingObject is checked only when there is none.
        WallHP wallDamage = collider.gameObject.GetComponent(typeof(WallHP)) as WallHP;
        if(wallDamage != null)
        {
            if(wallDamage.TakeDamage(damaToDo, RandomNum, ShockTime, colorNum)) {
                GameManager.Instance.AddWeaponExpa(colorNum, 1);
                GameObject HitEffectCurrent = Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1, new Quaternion(0, 1, 0, Random.Range(0, 3.14f)));
                SortHitEff(collider, HitEffectCurrent);
            
            }
        }
        else
        {
            MovingObject wallDamageMove = collider.gameObject.GetComponent(typeof(MovingObject)) as MovingObject;
            if (wallDamageMove != null)
            {
                // Moving objects get the flat KnockBackForce along the travel direction, with no
                // proportional scaling or experience.
                wallDamageMove.addImpulse(velosity * KnockBackForce, RandomNum);


                GameObject HitEffectCurrent = Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1, new Quaternion(0, 1, 0, Random.Range(0, 3.14f)));

                SortHitEff(collider, HitEffectCurrent);
            }
        }
        
    }

    private void SortHitEff(Collider collider, GameObject hitParticle)
    {
        // Reads sortingOrderNum from the hit object's first TestScript and returns if there is
        // none. The effect's first TestScript object then needs a SpriteRenderer, which gets that
        // order plus 40: order 12 becomes 52, so the effect draws over the target.
        TestScript[] mainTS = collider.gameObject.GetComponentsInChildren<TestScript>();
        if (mainTS.Length == 0)
        {
            return;
        }
        int mainOrderNum = mainTS[0].sortingOrderNum;

        TestScript[] effectScripts  = hitParticle.GetComponentsInChildren<TestScript>();
        effectScripts[0].gameObject.GetComponent<SpriteRenderer>().sortingOrder = mainOrderNum + 40;
    }

    /// <summary>
    /// Casts a ray from 0.2 above Owner toward the nearest point of the collider's bounds, limited
    /// to that distance and to CollisionMask layers. It returns true when something other than that
    /// collider or this weapon is hit first, and false when the path is clear. The debug line
    /// traces the same path.
    /// </summary>
    public bool CheckIfTrue(Collider collider)
    {
        RaycastHit hit;

        Vector3 deff = collider.bounds.ClosestPoint(Owner.transform.position) - Owner.transform.position;
        Debug.DrawLine(Owner.transform.position + Vector3.up * 0.2f, collider.bounds.ClosestPoint(Owner.transform.position) + Vector3.up * 0.2f);

        if (Physics.Raycast(Owner.transform.position + Vector3.up * 0.2f, deff, out hit, deff.magnitude, CollisionMask.value))
        {
            if (hit.collider.gameObject != collider.gameObject && hit.collider.gameObject != gameObject)
            {
                //we hit a wall
                return true;
            }
        }



        return false;
    }



}
