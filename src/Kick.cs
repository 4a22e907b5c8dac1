/*
 * Opens a 0.1 second hit window that shoves targets along velosity. A HealthEnemy is pushed
 * through its EnemyControllerBase and a MovingObject through addImpulse, both scaled by kickPower.
 * When the window closes, ifEnd is set and the object is destroyed 0.3 seconds later.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Kick : BaseMagic
{
    /// <summary>
    /// Once set, Update and OnTriggerEnter return at once for the remaining 0.3 seconds.
    /// </summary>
    private bool ifEnd;
    private float kickTime = 0.1f;

    public float kickPower = 2.2f;

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }

    public override void RotateBullet()
    {
        var angle = Vector3.Angle(new Vector3(1f, 0f, 0f), velosity);
        // The z sign test and the Z-axis spin after a 90 degree X tilt differ from the frost
        // bullets' yaw.
        if (velosity.z < 0f) angle = -angle;
        transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        transform.Rotate(90f, 0f, angle);
    }

    public override void Update()
    {
        if (ifEnd) return;
        // The check comes before the decrement, so the window closes on the frame after kickTime
        // reaches zero or below.
        if (kickTime <= 0f)
        {
            Destroy(gameObject, 0.3f);
            ifEnd = true;
        }

        kickTime -= Time.deltaTime;
    }

    public override void OnTriggerEnter(Collider collider)
    {
        if (ifEnd) return;
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) return;
        var healthEnemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (healthEnemy != null)
        {
            var enemyController = collider.gameObject.GetComponent<EnemyControllerBase>();
            // The controller gets the scaled impulse and kickPower as separate arguments.
            enemyController.addImpulseFromEnemy(velosity * kickPower, RandomNum, kickPower);
        }

        var movingObject = (MovingObject)collider.gameObject.GetComponent(typeof(MovingObject));
        if (movingObject != null)
        {
            // An object with both components gets both impulses, since the enemy branch does not
            // return.
            movingObject.addImpulse(velosity * kickPower, RandomNum);
            return;
        }
    }
}
