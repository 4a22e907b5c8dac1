/*
 * Launches a shard along the game's target vector, turned by an angle, which speeds up every
 * frame. It moves, checks walls through the base CheckWall, and is destroyed after lifeTime
 * seconds.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Ice_1 : BaseMagic
{
    public float lifeTime = 1f;

    public void SetVelosityAndRotate(Vector3 someVec, float someAngle)
    {
        // This turns the target vector by someAngle degrees about Y. setVelosity normalizes the
        // result, so only its direction matters.
        var direction = Quaternion.Euler(0f, someAngle, 0f) * GameManager.Instance.TargetVector * 3.5f;
        setVelosity(direction);
    }

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }


    public override void RotateBullet()
    {
        var angle = Vector3.Angle(new Vector3(1f, 0f, 0f), velosity);
        if (velosity.z > 0f) angle = -angle;
        transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        transform.Rotate(0f, angle, 0f);
    }

    public override void Update()
    {
        // This compounds each frame: at 60 fps the factor is about 1.25, so after ten frames speed
        // is about 9.3 times its start.
        speed *= 1f + Time.deltaTime * 15f;

        lifeTime -= Time.deltaTime;
        if (lifeTime < 0f)
        {
            Destroy(gameObject);
            return;
        }

        transform.position += velosity * speed * Time.deltaTime;
        CheckWall();
    }
}
