/*
 * Damages players that enter its trigger on a layer in CollisionMask, and spawns a hit effect when
 * the damage is accepted.
 */
using System;
using UnityEngine;

public class Laser : MonoBehaviour {

    public LayerMask CollisionMask;

    [Space(5)]
    public int Damage;

    [Header("щокирует врага на время")]
    public float ShockTime = 0.1f;

    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 10;

    //на экран
    public GameObject HitEffect;

    float RandomNum;
    float randomNumTimer;
    public float randomNumTime = 0.8f;

    void Update()
    {
        // RandomNum is re-rolled every randomNumTime seconds, so all hits within one window pass
        // the same value to TakeDamage.
        randomNumTimer -= Time.deltaTime;
        if(randomNumTimer < 0)
        {
            randomNumTimer = randomNumTime;
            RandomNum = UnityEngine.Random.value;
        }
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        // Layer filter: a collider on layer 8 needs bit 1<<8 = 256 set in the mask, otherwise it
        // is ignored.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;

        HealthPlayer healthPlayer = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));

        if (healthPlayer != null)
        {
            float dir = Mathf.Sign(gameObject.transform.parent.transform.localScale.x);
            
            // TakeDamage's bool result decides whether the hit effect appears, 1 unit above the
            // player.
            if (healthPlayer.TakeDamage(Damage, RandomNum , ShockTime,-1,false))
            {
                PlayerCotroller player;
                player = collider.GetComponent<PlayerCotroller>();

                if (HitEffect != null)
                {
                    Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1f, transform.rotation);
                }
            }
        }

    }
}
