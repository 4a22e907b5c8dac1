/*
 * A hazard that shuttles between two marked points and damages whatever touches it. Start records
 * both endpoints and places the saw partway along its path. Update moves it every frame and, every
 * 0.3 seconds, draws a new attack number while blinking its collider off for one frame.
 * OnTriggerEnter passes that number with each hit: players take damage and knockback, and enemies
 * take damage and get a hit effect.
 */
using UnityEngine;

/// <summary>
/// двигается циклом туда обратно между двух точек
/// </summary>
public class MoveSaw : MonoBehaviour
{
    public LayerMask CollisionMask;                     //маска колизий
    public int Damage;
    public bool noDemageToEnemy;

    private Collider boxCollider;
    private float RandomNum;

    public GameObject HitEffect;
    public Transform p1;
	public Transform p2;
	private Vector3 p1_pos;
	private Vector3 p2_pos;
	private Vector3 moveVector;
	[Range(0, 0.98f)]
	public float wayPercent;
	public float ShockTime = 0.1f;
	private float randomNumTimer = 0.3f;
	[Header("отталкивание врага ударом")]
	public float KnockBackForce = 0.5f;
	public Vector3 velosity = Vector3.zero;
	private int goFront = 1;
	public float speed = 0.2f;

	void Start ()
	{
		RandomNum = Random.value;
		
		boxCollider = GetComponent<Collider>();

		// The direction is fixed at start from the saw's own position toward p2, and goFront only
		// flips its sign, so the saw runs along that line.
		moveVector = (p2.position - transform.position).normalized;
		p1_pos = p1.position;
		p2_pos = p2.position;
		// wayPercent sets the starting offset toward p2; for example, 0.5 starts the saw at the
		// midpoint, and the range cap keeps it below p2.
		transform.position += (p2_pos - transform.position) * wayPercent;
	}

	void Update ()
	{
		// The step is not scaled by deltaTime, so speed is a distance per frame.
		transform.position += moveVector * speed*goFront;
		if (goFront == 1) {
			if ((p2_pos - transform.position).magnitude < 0.5f) {
				goFront = -1;
			}
		}else{
			if ((p1_pos - transform.position).magnitude < 0.5f) {
				goFront = 1;
			}
		}

		// Every 0.3 seconds RandomNum changes and the collider is off for that single frame, so an
		// object still overlapping the saw can trigger a new enter carrying the new number.
		randomNumTimer -= Time.deltaTime;
		if (randomNumTimer < 0) {
			randomNumTimer = 0.3f;
			RandomNum = Random.value;
			boxCollider.enabled = false;
		}else{
			boxCollider.enabled = true;
		}
	}

    public virtual void OnTriggerEnter(Collider collider)
    {
        //проверяем, попали ли мы
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
	
		HealthPlayer tmpHealth = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));

		if (tmpHealth != null)
		{
			// The knockback vector points from the saw to the player, normalized and scaled by
			// KnockBackForce.
			PlayerCotroller player = collider.gameObject.GetComponent<PlayerCotroller>();
			tmpHealth.TakeDamage(Damage, RandomNum, ShockTime, 0, false);
			
			velosity = (player.transform.position - transform.position).normalized;
			player.addImpulseFromEnemy(velosity * KnockBackForce, RandomNum);
		}

		
		HealthEnemy health = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
		if (health != null) { 
			EnemyControllerBase enemy = collider.gameObject.GetComponent<EnemyControllerBase>();

			// When noDemageToEnemy is set, enemies are ignored entirely.
			if (noDemageToEnemy== true) {
				return;
			}

			// The hit effect spawns one unit above the enemy, and only when TakeDamage reports
			// that the hit counted.
			if (health.TakeDamage(Damage, RandomNum, ShockTime, 0, false)) {

				velosity = (health.transform.position - transform.position).normalized;
				velosity.y = 0f;
			
				Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up*1, transform.rotation);
			}
		}
    }
}
