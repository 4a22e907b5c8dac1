/*
 * A harpoon that, after the base hit-and-aim sequence, swaps its still sprite for a moving one
 * rotated to the aim and leaves bgArt behind. It then flies via the base Update. While moving,
 * FixedUpdate raycasts ahead and destroys it on a wall. OnTriggerEnter damages HealthEnemy targets
 * on CollisionMask, and lifeTime ends the flight after about two seconds. RandomNum, used as the
 * attackNum, is re-rolled every 0.3 s of flight.
 */
using UnityEngine;

public class GarpunShip : MoveGarpunBase
{
    public LayerMask CollisionMask;
    public LayerMask CollisionWallMask;
    private float RandomNum;

    [Space(10)]
    public int Damage = 10;
    //ShockTime -  шок перед началом атаки
    public float ShockTime = 0.1f;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;


    public GameObject HitEffect;
    public SpriteRenderer artStat;
    public SpriteRenderer artMove;
    public SpriteRenderer bgArt;

    public float lifeTime = 2;
    float randomNumTimer = 0.3f;

    public void Awake()
    {
        RandomNum = UnityEngine.Random.value;
        artMove.enabled = false;
    }

    public override void Update()
    {
        base.Update();
        // The timers below only run after launch, so a harpoon waiting to be hit never expires.
        if (!ifMove)
        {
            return;
        }
        randomNumTimer -= Time.deltaTime;
        if (randomNumTimer < 0)
        {
            randomNumTimer = 0.3f;
            RandomNum = UnityEngine.Random.value;
        }

        lifeTime -= Time.deltaTime;
        if (lifeTime < 0)
        {
            Destroy(gameObject);
            return;
        }
    }

    void FixedUpdate()
    {
        if (ifMove)
        {
            // This vector only sets the ray's direction. The ray length is fixed at 1 unit below,
            // whatever the speed.
            Vector3 WallContact = CheckWallInStep_normal(TargetVector * speed * Time.deltaTime);
            if (WallContact != Vector3.zero)
            {
                DestroyMe();
            }
        }
    }

    public override void StartMove()
    {
        artMove.enabled = true;
        artStat.enabled = false;
        // Reparenting keeps bgArt's world position, so it stays at the launch point while the
        // harpoon flies away.
        bgArt.transform.SetParent(transform.parent);
        RotateBullet(artMove.gameObject);
    }

    public virtual Vector3 CheckWallInStep_normal(Vector3 someVec)
    {
        RaycastHit hit;
        // The ray starts 0.2 units above the pivot and only tests CollisionWallMask layers. The
        // hit normal is returned, and Vector3.zero means no wall.
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out hit, 1, CollisionWallMask.value))
        {
            return hit.normal;
        }

        return Vector3.zero;
    }

    public void OnTriggerEnter(Collider collider)
    {
        // Before launch, the harpoon passes through colliders without effect.
        if (ifMove == false)
            return;
        //if colider are on target layer Mask
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;
        CanTakeDamage Hp = (CanTakeDamage)collider.gameObject.GetComponent(typeof(CanTakeDamage));
        if (Hp != null)
        {
            //применить урон
            if (Hp is HealthEnemy)
            {
                // Damage equals the enemy's CurrentHealth minus one, so 30 health gives 29, sent
                // with colour 2. HitEffect spawns only if the enemy accepts the hit.
                if (((HealthEnemy)Hp).TakeDamage(((HealthEnemy)Hp).CurrentHealth - 1, RandomNum, ShockTime, 2))
                {
                    Instantiate(HitEffect, transform.position, transform.rotation);
                }
            }
        }
    }

    public override void DestroyMe()
    {
        Destroy(gameObject);
    }
}
