/*
 * Shared base for spell objects: it holds the tuning values subclasses use and faces the object
 * along its travel direction. On trigger contact with an enemy or player on a CollisionMask layer,
 * when TakeDamage reports a hit, it applies the damage (plus a knockback for enemies), spawns
 * HitEffect and destroys itself. setVelosity stores the unit direction that RotateBullet and
 * CheckWall read.
 */
using UnityEngine;

public class BaseMagic : MonoBehaviour {
    [Space(10)]
	public LayerMask CollisionMask;
    public LayerMask CollisionWallMask;
	public GameObject HitEffect;
	public GameObject Owner;

    [Space(10)]
    [Header ( "движение игрока при ударе" )]
	public float RushFrontForce;

    [Space(10)]
    public GameObject anima;
    public GameObject buff;
    public Vector3 velosity = Vector3.zero;
    public float castTime = 0.2f;
    public float speed = 0.1f;
    public int fireCount = 1;

    [Space(5)]
    [Header("уровн и затраты")]
    public int Damage = 10;
    public int StaminaCost = 10;

    [Header("щокирует врага на время")]
    public float ShockTime = 0.1f;

    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;

    public int colorNum = -1;

    public float RandomNum { get; set; }

	public virtual void setVelosity ( Vector3 someVec ) {
		velosity = someVec.normalized;
        RotateBullet();
	}

    public virtual void RotateBullet()
    {
        // Vector3.Angle gives 0 to 180 from +X, so the sign is taken from z. For example, velosity
        // (0,0,-1) gives 90, which is flipped to -90, and the object is tipped 90 about X and then
        // turned -90 about Z.
        float tmpAngle = Vector3.Angle(new Vector3(1, 0, 0), velosity);
        if (velosity.z < 0)
        {
            tmpAngle = -tmpAngle;
        }
        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(90, 0, tmpAngle);
    }

    // Use this for initialization
    void Start() {
        RandomNum = Random.value;
	}

	public virtual void Update() {
	}

	public virtual void OnTriggerEnter( Collider collider ) {
		// This is a bit test on the layer: layer 8 checks bit 256 of the mask, and objects on
		// layers outside the mask are ignored entirely.
		if ( ( CollisionMask.value & ( 1 << collider.gameObject.layer ) ) == 0 ) {
			return;
		}

        HealthEnemy tmpHealthEnemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));

        // collide with enemy
        if (tmpHealthEnemy != null) {
            EnemyControllerBase tmpCtrlEnemy = collider.gameObject.GetComponent<EnemyControllerBase>();

            // collide with enemy
            if (tmpHealthEnemy.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false)) {
                // someNorm is not normalized, so the farther apart the centres are, the more the
                // push bends away from the travel direction before the sum is normalized and
                // scaled by KnockBackForce.
                Vector3 someNorm = collider.gameObject.transform.position - transform.position;
                float power = KnockBackForce;
                    tmpCtrlEnemy.addImpulseFromEnemy((velosity + someNorm).normalized * power, RandomNum, 0);

                // The effect takes the projectile's x and z but the height of the anima child.
                GameObject tmpEffect = Instantiate(HitEffect, new Vector3( transform.position.x, anima.transform.position.y, transform.position.z), new Quaternion(0, 0, 0, 0));
                Destroy(gameObject);
            }
        }

        HealthPlayer tmpHealthPlayer = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));

        // collide with player
        if ( tmpHealthPlayer != null && tmpHealthPlayer.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false))
        {

            GameObject tmpEffect =Instantiate(HitEffect, collider.gameObject.transform.position, new Quaternion(0, 0, 0, 0));
            Destroy(gameObject);
        }
	}

    public virtual void CheckWall()
    {
        Debug.DrawLine(transform.position + Vector3.up * 0.2f, transform.position + Vector3.up *0.2f + velosity * 0.5f);
        RaycastHit hit;
        // Probes 0.5 units ahead along the unit direction, starting 0.2 above the pivot; a hit on
        // CollisionWallMask removes the projectile without any hit effect.
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, velosity, out hit, 0.5f, CollisionWallMask.value))
        {
            Destroy(gameObject);
        }
    }
}
