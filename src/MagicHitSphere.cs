/*
 * Damages enemies that enter its trigger. A collider counts only if its layer is in CollisionMask
 * and it carries HealthEnemy, and each such enemy gets Damage, ShockTime and this sphere's random
 * number.
 */
using UnityEngine;

public class MagicHitSphere : MonoBehaviour
{
    public LayerMask CollisionMask;
    public int Damage = 10;
    public float ShockTime = 0.1f;

    public float RandomNum { set; get; }

    void Start()
    {
        // One value is drawn per sphere, so every hit from it passes the same number to
        // TakeDamage.
        RandomNum = Random.value;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }

        //наносим урон как врагу
        HealthEnemy healthEnemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));

        if (healthEnemy != null)
        {
            if (healthEnemy.TakeDamage(Damage, RandomNum, ShockTime, -1))
            {
            }
        }
    }

    void AddShakeEvent()
    {
    }
}
