/*
 * Short-lived trap projectile that faces its normalized velocity and calls ClueMe with kapkanTime
 * on any HealthPlayer it touches in CollisionMask.
 */
using UnityEngine;

public class Kapkan : BaseMagic
{
    public float kapkanTime = 1f;

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;

        RotateBullet();
    }

    public override void RotateBullet()
    {
        float angle = Vector3.Angle(new Vector3(1, 0, 0), velosity);

        // Vector3.Angle is unsigned, so it is negated for positive z; for example, (0,0,1) gives
        // -90, which turns +x toward +z.
        if (velosity.z > 0)
        {
            angle = -angle;
        }

        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.Rotate(0, angle, 0);
    }

    void Awake()
    {
        // Lifetime is fixed here, so later kapkanTime changes alter only the ClueMe duration.
        Destroy(gameObject, kapkanTime);
    }

    override public void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;


        HealthPlayer curHit = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));

        if (curHit != null)
        {
            curHit.ClueMe(kapkanTime);
        }



    }
}
