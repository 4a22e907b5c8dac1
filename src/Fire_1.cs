/*
 * Physics-driven fire shot. setVelosity lifts it 0.5 units, scales the direction by speed with a
 * small upward part, and gives its Rigidbody one impulse. Update then tallies distance, removes
 * the shot past maxWay and probes for walls; a wall hit, or an enemy hit that TakeDamage accepts,
 * spawns boomEffect and removes it. setVelosity must run before the first Update, since CheckWall
 * reads the Rigidbody it looks up.
 */
using UnityEngine;

public class Fire_1 : BaseMagic {
    public GameObject boomEffect;
    Rigidbody rigidBody;
    private float way;
    public float maxWay = 3f;
    public override void Update()
    {
        // Adds |velosity|*speed each frame rather than the real displacement: with speed 0.1 and a
        // unit direction that is about 0.01 per frame, so maxWay 3 is passed after roughly 299
        // frames.
        way += (velosity * speed).magnitude;
        RotateBullet();
        // Past maxWay the shot is gone.
        if (way > maxWay)
        {
            Destroy(gameObject);
            return;
        }
        CheckWall();
    }

    public override void setVelosity(Vector3 someVec)
    {
        velosity = (someVec )* speed;
        velosity.y = speed * 0.1f;
        transform.position += Vector3.up * 0.5f;
        rigidBody = GetComponent<Rigidbody>();
        rigidBody.AddForce(velosity, ForceMode.Impulse);
    }

    public override void OnTriggerEnter (Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        HealthEnemy tmpHealth = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));

        // collide with enemy
        if (tmpHealth != null)
        {
            EnemyControllerBase tmpCtrl = collider.gameObject.GetComponent<EnemyControllerBase>();
            

            // collide with enemy
            if (tmpHealth.TakeDamage(Damage, RandomNum, ShockTime, -1, false))
            {
                
                GameObject tmpEffect = Instantiate(boomEffect, transform.position, transform.rotation);
                Destroy(gameObject);
            }
        }
    }

    public override void CheckWall()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, rigidBody.velocity, out hit, 0.3f, CollisionWallMask.value))
        {
            GameObject tmpEffect = Instantiate(boomEffect, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }
}
