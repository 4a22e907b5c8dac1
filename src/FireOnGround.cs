/*
 * Ground fire zone: it lies flat facing its direction, damages enemies and usable HitObjects in
 * CollisionMask on contact, and winds down after EndTimer. Update turns the collider off for one
 * frame every 0.3 s and draws a new RandomNum, so targets still standing in the fire get a fresh
 * trigger contact.
 */
using System.Collections;
using UnityEngine;

public class FireOnGround : BaseMagic
{
    bool ifBoom = true;
    public float EndTimer = 1f;
    float randomNumTimer = 0.3f;

    public Collider boxCollider { get; set; }

    public virtual void Start()
    {
        RandomNum = Random.value;
        boxCollider = GetComponent<Collider>();

        StartCoroutine(WaitForRemoveObj());
    }

    public override void Update()
    {
        randomNumTimer -= Time.deltaTime;
        if (randomNumTimer < 0)
        {
            randomNumTimer = 0.3f;
            RandomNum = Random.value;
            boxCollider.enabled = false;
        } else
        {
            boxCollider.enabled = true;
        }
    }

    IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(EndTimer);
        // After EndTimer, the collider is turned off and every child particle system stops
        // emitting; destruction waits 0.7 s so the particles already emitted can finish.
        boxCollider.enabled = false;
        ParticleSystem[] tmpCont = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < tmpCont.Length; i++)
        {
            ParticleSystem.EmissionModule em = tmpCont[i].emission;
            em.enabled = false;
        }

        Destroy(gameObject, 0.7f);
    }

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }

    public override void RotateBullet()
    {
        float tmpAngle = Vector3.Angle(new Vector3(1, 0, 0), velosity);
        // Turns about Y only, and the sign is flipped for positive z because a positive Y turn
        // moves +X toward -Z. For example, velosity (0,0,1) gives 90, which becomes -90, and local
        // +X then points along +Z.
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
        if (tmpHealth != null)
        {
            // Enemies go through TakeDamageBg rather than TakeDamage and get the buff only when it
            // reports a hit; the return skips the HitObject check.
            if (tmpHealth.TakeDamageBg(Damage, RandomNum, false) && buff != null)
            {
                tmpHealth.AddBuff(buff);
            }
            return;
        }

        HitObject checkObject = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));
        if (checkObject != null && checkObject.ifUsable)
        {
            if (checkObject.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false))
            {
                GameObject tmpEffect = Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1, new Quaternion(0, 1, 0, Random.Range(0f, 3.14f)));
            }
            return;
        }
    }
}
