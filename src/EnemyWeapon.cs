/*
 * Enemy attack hitbox. RotateBullet aims it along a direction on the XZ plane, keeps the
 * normalized direction as the knockback vector and draws a fresh random value. On entering a
 * masked collider that isn't Owner, it deals Damage and ShockTime through HealthPlayer and, if
 * TakeDamage returns true, pushes the player through PlayerCotroller. Any MovingObject it touches
 * is pushed with 2% of that force.
 */
using UnityEngine;
using System;

public class EnemyWeapon : MonoBehaviour
{
    public LayerMask CollisionMask;
    [Space(5)]
    [Header("уровн и затраты")]
    public int Damage;
    public int StaminaCost = 15;
    public int attackNum;
    [Header("щокирует врага на время")]
    public float ShockTime = 0.1f;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 10;
    [Space(10)]
    [Header("движение игрока при ударе")]
    public float RushFrontForce;
    public float SlashPower;
    [Space(5)]
    [Header("дрожание камеры")]
    public float ShakePower = 0.1f;
    public float ShakeTime = 0.2f;
    [Space(10)]
    public GameObject SlashSpawnEffect;
    public GameObject SlashEffect;
    public GameObject PreAttackEffect;
    public GameObject HitEffect;
    public GameObject DustEffect;
    public Vector3 velosity = Vector3.zero;
    public GameObject Owner;
    /// <summary>
    /// Value in [0,1] from UnityEngine.Random.value; it is passed with every hit until RotateBullet
    /// or SetRandomNum draws a new one.
    /// </summary>
    float RandomNum;
    public float TargetAngle;

    public void RotateBullet(Vector3 someVec)
    {
        velosity = someVec.normalized;
        // Vector3.Angle is unsigned (0 to 180), so the sign comes from z: for (0,0,1) the angle is
        // 90 and becomes -90, a yaw that turns local +X toward world +Z.
        TargetAngle = Vector3.Angle(new Vector3(1, 0, 0), someVec);
        if (someVec.z > 0)
        {
            TargetAngle = -TargetAngle;
        }
        this.transform.rotation = new Quaternion(0, 0, 0, 0);
        this.transform.Rotate(0, TargetAngle, 0);

        SetRandomNum();
    }

    public void SetRandomNum()
    {
        RandomNum = UnityEngine.Random.value;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {

        // Same layer bit test as the other collision filters: the collider's layer bit must be set
        // in CollisionMask.
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) { return; }
        if (collider.gameObject == Owner) { return; }
        //проверка и дал етого только для игрока
        HealthPlayer health = collider.gameObject.GetComponent(typeof(HealthPlayer)) as HealthPlayer;
        if (health != null)
        {

            float direction = Mathf.Sign(this.gameObject.transform.parent.transform.localScale.x);


            PlayerCotroller playerController = collider.gameObject.GetComponent<PlayerCotroller>();

            // The same RandomNum goes to TakeDamage and to the knockback, so both calls see the
            // value drawn by the last RotateBullet or SetRandomNum.
            if (health.TakeDamage(Damage, RandomNum, ShockTime, 0, false))
            {
                playerController.addImpulseFromEnemy(velosity * KnockBackForce, RandomNum);//отбрасывание игрока
            }
        }
        //проверка и дал етого только для движ объекта
        MovingObject MO = collider.gameObject.GetComponent(typeof(MovingObject)) as MovingObject;
        if (MO != null)
        {
            // Moving objects get 2% of the player knockback: with KnockBackForce 10, the impulse
            // is velosity * 0.2.
            MO.addImpulse(velosity * KnockBackForce * 0.02f, RandomNum);
        }

    }

}
