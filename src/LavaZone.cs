/*
 * A lava trigger that lives EndTimer seconds and then destroys itself. While it is enabled, Update
 * turns the box collider off for one frame every 0.3 s and rerolls RandomNum, so anything still
 * inside can enter again and take another hit. OnTriggerEnter filters by CollisionMask and then
 * damages a player or enemy found on the collider's object.
 */
using UnityEngine;
using System.Collections;

public class LavaZone : MonoBehaviour 
{
	public LayerMask		CollisionMask;	//маска коллайдеров в триггере
	public bool				ifEnableHitZone { get; set; }
	
	private bool ifBoom;
	private bool ifEnd;
	
	public int					Damage;
	public bool noDemageToEnemy;
	
	[Header("отталкивание врага ударом")]
	public float 				KnockBackForce = 0.5f;
	public Vector3				velosity = Vector3.zero;
	public float				ShockTime = 0.1f;
	
	private BoxCollider boxCollider;
	
	/// <summary>
	/// Passed with every hit and shared by all hits until the next reroll.
	/// </summary>
	private float				RandomNum;

	public bool ifBgDamageToPlayer = true;

	public GameObject					HitEffect;

	public float				EndTimer = 1.0f;

	[Header("дрожание камеры")]
	[Space(5)]
	
	public float				ShakePower = 0.1f;
	public float 				ShakeTime = 0.2f;
	
	/// <summary>
	/// Seconds until the next frame with the collider off.
	/// </summary>
	private float randomNumTimer = 0.3f;
	
	void Awake()
	{
		ifEnableHitZone = true;
	}
	
	void Start()
	{
		RandomNum = Random.value;

		boxCollider = GetComponent<BoxCollider>();

		StartCoroutine(WaitForRemoveObj());
	}

	void Update()
	{
		// While the zone is disabled, the collider keeps whatever state it had.
		if(!ifEnableHitZone)
			return;

		randomNumTimer -= Time.deltaTime;
		if (randomNumTimer < 0.0f)
		{
			randomNumTimer = 0.3f;
			RandomNum = Random.value;
			boxCollider.enabled = false;
		}
		else
		{
			boxCollider.enabled = true;
		}
	}

	IEnumerator WaitForRemoveObj()
	{
		yield return new WaitForSeconds(EndTimer);
		Destroy(gameObject);
	}

	public virtual void OnTriggerEnter(Collider collider)
	{
		if(!ifEnableHitZone)
			return;

		// Layer filter: an object on layer 8 passes only if bit 256 is set in the mask.
		if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
		return;

		HealthPlayer HealthPlayerComponent = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
		if (HealthPlayerComponent != null)
		{
			PlayerCotroller playerController = collider.gameObject.GetComponent<PlayerCotroller>();

			// ifBgDamageToPlayer chooses TakeDamageBg, which takes no ShockTime, over TakeDamage.
			if (ifBgDamageToPlayer)
			{
				HealthPlayerComponent.TakeDamageBg(Damage, RandomNum);
			}
			else
			{
				HealthPlayerComponent.TakeDamage(Damage, RandomNum, ShockTime, -1);
			}
			
		}

		HealthEnemy HealthEnemyComponent = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
		if (HealthEnemyComponent != null)
		{
			EnemyControllerBase enemyController = collider.gameObject.GetComponent<EnemyControllerBase>();
			// With noDemageToEnemy the enemy still gets a 0-damage hit carrying ShockTime.
			if (HealthEnemyComponent.TakeDamage(noDemageToEnemy ? 0 : Damage, RandomNum, ShockTime, -1))
			{
				// Only a hit the enemy accepts stores the flat push direction and spawns HitEffect
				// one unit above the target.
				velosity = (HealthEnemyComponent.transform.position - transform.position).normalized;
				velosity.y = 0;

				if (HitEffect != null)
				{
					Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1, transform.rotation);
				}
			}
		}
	}
}
