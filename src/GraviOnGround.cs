/*
 * Ground gravity wave that plays a sound on Start and faces its direction about Y. On a hit
 * against an enemy in CollisionMask, it pushes the enemy along velosity with a strength based on
 * KnockBackForce. After EndTimer, the collider turns off and the object is destroyed 0.3 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GraviOnGround : BaseMagic
{
    public float CollideAfter = 0f;
    public float CollideEndAfter = 1f;
    bool ifBoom = true;
    public float EndTimer = 1f;
    float randomNumTimer = 0.1f;
    public Collider boxCollider { get; set; }
    public bool ifBig = false;
    public virtual void Start()
    {

        RandomNum = Random.value;
        boxCollider = GetComponent<BoxCollider>();

        SoundManager.Instance.PlaySoundByName("snd_ggFrostAttack", transform.position);
        StartCoroutine(WaitForRemoveObj());
    }
    public override void Update()
    {
        
    }

    IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(EndTimer);
        boxCollider.enabled = false;

        Destroy(gameObject, 0.3f);
    }
    IEnumerator WaitForStopCollide()
    {
        yield return new WaitForSeconds(CollideEndAfter);
        boxCollider.enabled = false;
        ifBoom = false;
    }


    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }

    public override void RotateBullet()
    {
        float tmpAngle = Vector3.Angle(new Vector3(1, 0, 0), velosity);
        // This uses the same sign rule as the other flat spells: a positive-z direction gives a
        // negative Y turn, so local +X follows velosity.
        if (velosity.z > 0)
        {
            tmpAngle = -tmpAngle;
        }
        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(0, tmpAngle, 0);
    }


    public override void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        HealthEnemy tmpHealth = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));

        // collide with enemy
        if (tmpHealth != null && tmpHealth.TakeDamage(Damage, RandomNum, ShockTime, -1, false))
        {
            EnemyControllerBase tmpCtrl = collider.gameObject.GetComponent<EnemyControllerBase>();
            

            float power = KnockBackForce;
            // For big waves, the push scales with the distance d from the centre over the box
            // width w. With K=2, w=4 and d=1, the push is (1-0.25)*2 = 1.5, strongest near the
            // centre. With K=-2, it is 0.25*-2 = -0.5, a pull along -velosity that grows toward
            // the edge.
            if (ifBig)
            {
                Vector3 someNorm = collider.gameObject.transform.position - transform.position;
                if (KnockBackForce < 0)
                {
                    power = someNorm.magnitude / boxCollider.bounds.size.x * KnockBackForce;
                }
                if (KnockBackForce > 0)
                {
                    power = ( 1 - someNorm.magnitude / boxCollider.bounds.size.x) * KnockBackForce;
                }
            }
            // A zero-length velosity, as before setVelosity runs, normalizes to zero and gives no
            // push.
            tmpCtrl.addImpulseFromEnemy(velosity.normalized * power, RandomNum, 0);
        }
    }
}
