/*
 * Moves a projectile straight ahead each frame, bounces it off walls found by a raycast over the
 * coming step, and destroys it once lifeTime runs out. When it enters a trigger on a CollisionMask
 * layer, it damages a HealthEnemy and a usable HitObject on that object. RandomNum is re-rolled
 * every 0.3 seconds, so hits pass a changing random value.
 */
using System;
using UnityEngine;

public class FireBall : BaseMagic
{
    public float lifeTime = 1f;
    private float randomNumTimer = 0.3f;

    private void Awake()
    {
        // Nudges the spawn point 0.2 units along the game's target vector.
        transform.position += GameManager.Instance.TargetVector * 0.2f;
    }

    public override void setVelosity(Vector3 someVec)
    {
        // Only the direction is kept, and speed scales it in Update: (3,0,4) becomes (0.6,0,0.8).
        velosity = someVec.normalized;
    }

    public override void Update()
    {
        randomNumTimer -= Time.deltaTime;
        if (randomNumTimer < 0f)
        {
            randomNumTimer = 0.3f;
            RandomNum = UnityEngine.Random.value;
        }

        lifeTime -= Time.deltaTime;
        if (lifeTime < 0f)
        {
            Destroy(gameObject);
            return;
        }

        // The ray covers exactly this frame's step, so a wall is found before the move would pass
        // through it.
        var wallNormal = CheckWallInStep_normal(velosity * speed * Time.deltaTime);
        if (wallNormal != Vector3.zero)
        {
            // Head-on, velosity (1,0,0) plus twice the normal (-1,0,0) gives (-1,0,0), a full
            // reversal.
            var reflected = (velosity + wallNormal + wallNormal).normalized;
            // The int overload of Random.Range excludes its max, so the added yaw is -20 to 19
            // degrees.
            velosity = (Quaternion.Euler(0f, UnityEngine.Random.Range(-20, 20), 0f) * reflected).normalized;
        }

        transform.position += velosity * speed * Time.deltaTime;
    }

    public virtual Vector3 CheckWallInStep_normal(Vector3 someVec)
    {
        // A zero vector on a miss tells Update there is no wall.
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out var raycastHit,
                someVec.magnitude, CollisionWallMask.value)) return raycastHit.normal;
        return Vector3.zero;
    }

    public override void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) return;
        var enemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (enemy != null && enemy.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false))
        {
        }

        // This runs even after an enemy hit, so one object can take both kinds of damage.
        var hitObject = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));
        if (hitObject != null && hitObject.ifUsable)
        {
            if (hitObject.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false))
            {
            }
        }
    }
}
