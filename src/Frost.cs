/*
 * Frost burst placed 1.8 units along GameManager's TargetVector. Its box collider stays off for
 * CollideAfter seconds and is then on for CollideEndAfter seconds. The object is destroyed
 * EndTimer seconds after Start, whether or not that window has finished. Hits pass true as the
 * last TakeDamage argument, unlike the other TakeDamage calls here.
 */
using System.Collections;
using UnityEngine;

public class Frost : BaseMagic {
    public float CollideAfter = 0f;
    public float CollideEndAfter = 1f;
    bool ifBoom = true;
    public float EndTimer = 1f;
    public float frostPower = 2.2f;

    public Collider boxCollider { get; set; }

    public virtual void Awake()
    {
        transform.position += GameManager.Instance.TargetVector * 1.8f;
    }

    public virtual void Start()
    {

        RandomNum = Random.value;
        boxCollider = GetComponent<BoxCollider>();
        boxCollider.enabled = false;

        StartCoroutine(WaitForRemoveObj());
    }

    public override void Update()
    {
        if (ifBoom)
        {
            // With the default values, the collider opens on the first Update, and the object is
            // removed at about the moment the window would close.
            CollideAfter -= Time.deltaTime;
            if (CollideAfter < 0)
            {
                // Once the collider is enabled, this early return stops WaitForStopCollide from
                // being started again every frame; after it clears ifBoom, the whole block is
                // skipped.
                if (boxCollider.enabled)
                {
                    return;
                }
                boxCollider.enabled = true;
                StartCoroutine(WaitForStopCollide());
            }
        }
    }

    IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(EndTimer);
        Destroy(gameObject);
    }
    IEnumerator WaitForStopCollide()
    {
        yield return new WaitForSeconds(CollideEndAfter);
        boxCollider.enabled = false;
        ifBoom = false;
    }

    public override void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        HealthEnemy tmpHealth = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));

        // collide with enemy
        if (tmpHealth != null && tmpHealth.TakeDamage(Damage, RandomNum, ShockTime, -1, true))
        {
        }
    }
}
