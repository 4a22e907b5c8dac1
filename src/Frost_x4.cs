/*
 * Fires a one-shot frost burst: Start rolls RandomNum once, plays the attack sound at the burst's
 * position, and starts the removal timer. After EndTimer seconds the sphere collider and particle
 * emission are switched off, and the object is destroyed about a frame later. Enemies entering on
 * CollisionMask layers take damage with colorNum -1 and the true flag, and receive the buff only
 * when that damage succeeds.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class Frost_x4 : Frost
{
    public override void Awake()
    {
    }

    public override void Start()
    {
        RandomNum = UnityEngine.Random.value;
        // The collider is looked up as a SphereCollider and stored for WaitForRemoveObj to
        // disable.
        boxCollider = GetComponent<SphereCollider>();
        SoundManager.Instance.PlaySoundByName("snd_ggFrostAttack", transform.position);
        StartCoroutine(WaitForRemoveObj());
    }

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }

    public override void RotateBullet()
    {
        // The unsigned angle is negated for positive z, so local +X ends up along velosity.
        var yaw = Vector3.Angle(new Vector3(1f, 0f, 0f), velosity);
        if (velosity.z > 0f) yaw = -yaw;
        transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        transform.Rotate(0f, yaw, 0f);
    }

    private IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(EndTimer);
        boxCollider.enabled = false;
        foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>())
        {
            var emissionModule = particleSystem.emission;
            emissionModule.enabled = false;
        }

        // The delay equals the last frame's deltaTime, so removal happens roughly one frame later.
        Destroy(gameObject, Time.deltaTime);
    }

    public override void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) return;
        var enemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        // Unlike FrostOnGround, there is no HitObject branch, so only HealthEnemy components are
        // affected.
        if (enemy != null && enemy.TakeDamage(Damage, RandomNum, ShockTime, -1, true))
            if (buff != null)
                enemy.AddBuff(buff);
    }
}
