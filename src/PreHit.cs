/*
 * Short-lived hit volume built on BaseMagic. setVelosity places it two units along the direction
 * and turns it to face that way. Update destroys it once lifeTime runs out, and entering colliders
 * damage enemies and usable hit objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreHit : BaseMagic
{
    public float lifeTime = 0.5f;
    private void Awake()
    {
    }

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        // The vector is normalized first, so the offset is two units whatever the input length
        // was.
        transform.position += velosity *2;
        RotateBullet();
    }


    public override void RotateBullet()
    {
        // Vector3.Angle is unsigned (0 to 180), so the sign comes from z: direction (0,0,1) gives
        // 90, which becomes -90 for the Y rotation.
        float angleV = Vector3.Angle(new Vector3(1, 0, 0), velosity);
        if (velosity.z > 0)
            angleV = -angleV;

        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(0, angleV, 0);
    }

    public override void Update()
    {
        lifeTime -= Time.deltaTime;
        if (lifeTime < 0)
        {
            Destroy(gameObject);
        }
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
            if (healthEnemy.TakeDamage(Damage, RandomNum, ShockTime, colorNum))
            {

            }
        }

        //наносим урон как хит объекту
        HitObject hitObject = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));

        if (hitObject != null)
        {

            // Hit objects that are not usable are skipped.
            if (hitObject.ifUsable)
            {
                if (hitObject.TakeDamage(Damage, RandomNum, ShockTime, colorNum))
                {

                }

            }

        }
    }
}
