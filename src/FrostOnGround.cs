/*
 * Keeps a stationary frost patch alive for EndTimer seconds, damaging things on CollisionMask
 * layers that enter its collider. Every 0.3 seconds Update re-rolls RandomNum and turns the
 * collider off for one frame. Turning it back on lets objects already inside register a fresh
 * trigger entry. WaitForRemoveObj then shuts the collider, stops Update and particle emission, and
 * destroys the object 0.7 seconds later. Start must run first, because Update uses the collider it
 * fetches.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

public class FrostOnGround : Frost
{
    private float randomNumTimer = 0.3f;

    /// <summary>
    /// Left empty, so the base Awake does not run.
    /// </summary>
    public override void Awake()
    {
    }

    public override void Start()
    {
        RandomNum = UnityEngine.Random.value;
        // Update dereferences this field, so it must be set before the first frame.
        boxCollider = GetComponent<Collider>();
        StartCoroutine(WaitForRemoveObj());
    }

    public override void setVelosity(Vector3 someVec)
    {
        velosity = someVec.normalized;
        RotateBullet();
    }

    public override void RotateBullet()
    {
        // Vector3.Angle is unsigned, so the z sign picks the side: velosity (0,0,1) gives 90,
        // negated to -90, turning local +X onto +Z.
        var yaw = Vector3.Angle(new Vector3(1f, 0f, 0f), velosity);
        if (velosity.z > 0f) yaw = -yaw;
        transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        transform.Rotate(0f, yaw, 0f);
    }

    public override void Update()
    {
        randomNumTimer -= Time.deltaTime;
        if (randomNumTimer < 0f)
        {
            randomNumTimer = 0.3f;
            RandomNum = UnityEngine.Random.value;
            // The collider is off only on the re-roll frame and on in every other frame.
            boxCollider.enabled = false;
        } else {
            boxCollider.enabled = true;
        }
    }

    private IEnumerator WaitForRemoveObj()
    {
        yield return new WaitForSeconds(EndTimer);
        boxCollider.enabled = false;
        // Stops Update, which would turn the collider on again the next frame.
        enabled = false;
        foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>())
        {
            var emissionModule = particleSystem.emission;
            emissionModule.enabled = false;
        }

        // The 0.7 second delay lets particles already emitted play out while no new ones spawn.
        Object.Destroy(gameObject, 0.7f);
    }

    public override void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0) return;
        var enemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));
        if (enemy != null)
        {
            // Enemies take TakeDamageBg without ShockTime or colorNum, and the buff is added only
            // when it returns true. The return keeps enemies out of the HitObject branch.
            if (enemy.TakeDamageBg(Damage, RandomNum, false))
                if (buff != null)
                    enemy.AddBuff(buff);
            return;
        }

        var hitObject = (HitObject)collider.gameObject.GetComponent(typeof(HitObject));
        if (hitObject != null && hitObject.ifUsable)
        {
            if (hitObject.TakeDamage(Damage, RandomNum, ShockTime, colorNum, false))
            {
                // HitEffect spawns one unit above the target, and only when TakeDamage reports
                // true.
                Instantiate(HitEffect,
                    collider.gameObject.transform.position + Vector3.up * 1f,
                    new Quaternion(0f, 1f, 0f, UnityEngine.Random.Range(0f, 3.14f)));
            }

            return;
        }
    }
}
