/*
 * Turns trigger contacts into damage and knockback while a strike window is open. StartHit opens
 * the window and draws one random value that every hit in that strike passes to the health and
 * controller calls; EndHit closes it. Each contact is checked against the layer mask, then handled
 * by the player branch, the enemy branch, or both.
 */
using System;
using UnityEngine;

public class HitBox : MonoBehaviour
{
    /// <summary>
    /// Scales the knockback's x part, so its sign sets the push side and 0 removes it.
    /// </summary>
    public int toRight
    {
    get;
    set;
    }
    public LayerMask CollisionMask;
    public BoxCollider boxCollider;

    private float RandomNum;

    public int Damage;
    public int DamageToEnemy;
    private bool ifEnable;
    public GameObject HitEffect;
    public float ShockTime = .1f;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = .5f;
    public Vector3 velosity = Vector3.zero;
    [Space(5)]
    [Header("дрожание камеры")]
    public float ShakePower = .1f;
    public float ShakeTime = .2f;

    public void StartHit()
    {
        RandomNum = UnityEngine.Random.value;
        ifEnable = true;
    }

    public void EndHit()
    {
        ifEnable = false;
    }

    public virtual  void OnTriggerEnter(Collider collider)
    {      
        if (!ifEnable) return;

        // OR-ing the layer bit leaves the mask unchanged only when that bit is already set.
        if (CollisionMask != (CollisionMask | (1 << collider.gameObject.layer))) return;

        HealthPlayer health = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (health != null)
        {
            PlayerCotroller controller = collider.gameObject.GetComponent<PlayerCotroller>();

            bool takedmg= health.TakeDamage(Damage, RandomNum, ShockTime, -1, false);

            if (takedmg)
            {
                velosity = (controller.transform.position - transform.position).normalized;
                // Adds a z push with the same sign as z, e.g. (0.6,0,0.8) becomes (0.6,0,1.4),
                // normalized to about (0.39,0,0.92); x is then replaced by 0.39 times toRight.
                velosity = (velosity + new Vector3(0, 0, .6f * Mathf.Sign(velosity.z))).normalized;
                velosity.x = Mathf.Abs(velosity.x)*toRight;
                velosity.y = 0;
                // The player's impulse is scaled by 50 and the enemy's is not.
                controller.addImpulseFromEnemy((velosity * KnockBackForce) * 50, RandomNum);
            }
        }

       

        {
            // This block runs even after the player branch, so an object with both components is
            // hit by both.
            HealthEnemy enemyHealth = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
            if (enemyHealth != null)
            {
                EnemyControllerBase enemyController = collider.gameObject.GetComponent<EnemyControllerBase>();

                bool takedmg = enemyHealth.TakeDamage(DamageToEnemy, RandomNum, ShockTime, -1, false);

                if (takedmg)
                {
                    velosity = (enemyHealth.transform.position - transform.position).normalized;
                    velosity = (velosity + new Vector3(0, 0, .6f * Mathf.Sign(velosity.z))).normalized;
                    velosity.x = Mathf.Abs(velosity.x) * toRight;
                    velosity.y = 0;
                    enemyController.addImpulseFromEnemy(velosity * KnockBackForce, RandomNum, 0f);
                }
            }
        }
    }

    
}
