/*
 * Blast spawned 1.5 units along GameManager's TargetVector plus 0.2 forward, and turned to face
 * its velocity. Enemies in CollisionMask take damage, and when TakeDamage returns true they also
 * get knockback and a hit effect. Colliders without HealthEnemy are damaged instead if they are
 * usable HitObjects.
 */
using UnityEngine;

public class RadiusBoom : BaseMagic
{
    private void Awake()
    {
        transform.position += GameManager.Instance.TargetVector * 1.5f;
        transform.position += Vector3.forward * 0.2f;
    }


    void Start()
    {
        // One random number is drawn per blast and passed with every hit and knockback from it.
        RandomNum = Random.value;
    }

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }
    public override void RotateBullet()
    {
        float angleV = Vector3.Angle(new Vector3(1, 0, 0), velosity);
        if (velosity.z > 0)
            angleV = -angleV;

        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(0, angleV, 0);
    }



    public override void OnTriggerEnter(Collider collider)
    {

        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }


        //наносим урон как врагу
        HealthEnemy healthEnemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));

        if (healthEnemy != null)
        {
            EnemyControllerBase enemyControllerBase = collider.gameObject.GetComponent<EnemyControllerBase>();
            if (healthEnemy.TakeDamage(Damage, RandomNum, ShockTime, colorNum))
            {

                // Knockback mixes flight direction with the offset from the blast centre: velosity
                // (1,0,0) and an enemy at offset (0,0,1) push along about (0.71,0,0.71), times
                // KnockBackForce.
                Vector3 vecToExplosion = collider.gameObject.transform.position - transform.position;
                enemyControllerBase.addImpulseFromEnemy((velosity + vecToExplosion).normalized * KnockBackForce, RandomNum, 0);
                Instantiate(HitEffect, collider.gameObject.transform.position, new Quaternion(0, 0, 0, 0));
            }
        }
        else
        {
            // Only colliders without HealthEnemy are tried as HitObject.
            HitObject hitObject = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));
            if (hitObject != null)
            {

                if (hitObject.ifUsable)
                {
                    if (hitObject.TakeDamage(Damage, RandomNum, ShockTime, colorNum))
                    {
                    }

                }

            }

        }

    }

}
