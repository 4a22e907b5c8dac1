/*
 * Only an object named Player clears the repeat-damage flag on exit. The repeat ticks in Update
 * hit GameManager's player health rather than whatever collider entered. UseIt(false) turns the
 * collider and nav obstacle off, but UseIt(true) only stores the flag and leaves them as they
 * were.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


/// <summary>
/// Floor fire trap. It hurts the player on entry and then every fireTime while they stay on it,
/// hurts an enemy once per entry, and briefly clears its nav obstacle when a LorlabexWeapon touches it.
/// </summary>
public class GroundGorelka : MonoBehaviour
{
    private bool ifOn;
    public LayerMask CollisionMask;
    public int Damage;
    private BoxCollider boxCollider;
    private NavMeshObstacle navMeshObstacle;
    private float RandomNum;
    public GameObject HitEffect;
    public GameObject buff;
    //ShockTime -  шок перед началом атаки
    public float ShockTime = 0.1f;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;
    public Vector3 velosity = Vector3.zero;
    /// <summary>
    /// fireTime is the repeat period, and fireTimer counts down to the next tick. Both are 0.5 s.
    /// </summary>
    private float fireTime = 0.5f;
    private float fireTimer = 0.5f;
    private bool ifPlayerOnIt = false;

    void Awake()
    {
        RandomNum = UnityEngine.Random.value;
        boxCollider = GetComponent<BoxCollider>();
        navMeshObstacle = GetComponent<NavMeshObstacle>();
    }
    public void UseIt(bool someIfOn)
    {
        ifOn = someIfOn;
        // Only switching off touches the components. Turning back on relies on them being
        // re-enabled elsewhere.
        if (ifOn == false)
        {
            boxCollider.enabled = ifOn;
            navMeshObstacle.enabled = ifOn;
        }
    }

    IEnumerator disableObtacleForTime()
    {
        // Overlapping calls aren't merged. Touches at 0 s and 0.3 s turn the obstacle back on at
        // 0.5 s, when the first coroutine finishes.
        navMeshObstacle.enabled = false;
        yield return new WaitForSeconds(0.5f);
        navMeshObstacle.enabled = true;
    }

    void Update()
    {
        if (ifPlayerOnIt)
        {
            fireTimer -= Time.deltaTime;
            if (fireTimer < 0)
            {
                RandomNum = UnityEngine.Random.value;
                // Each tick re-rolls RandomNum, then resets the countdown. The first tick lands
                // 0.5 s after the entry hit.
                GameManager.Instance.Player._HealthPlayer.TakeDamageBg(Damage, RandomNum);
                fireTimer = fireTime;
            }
        }
    }
    public void OnTriggerEnter(Collider collider)
    {
        //if colider are on target layer Mask
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;

        HealthPlayer Hp = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));

        if (Hp != null)
        {

            RandomNum = UnityEngine.Random.value;
            // The repeat ticks start only if the entry hit was accepted. A rejected entry leaves
            // ifPlayerOnIt unchanged.
            if (Hp.TakeDamageBg(Damage, RandomNum))
            {
                fireTimer = fireTime;
                ifPlayerOnIt = true;

            }
        }


        // The checks aren't exclusive, so a collider with both health components takes both hits.
        HealthEnemy HpEnemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));


        if (HpEnemy != null)
        {
            RandomNum = UnityEngine.Random.value;
            if (HpEnemy.TakeDamageBg(Damage, RandomNum))
            {
                if (buff != null)
                    HpEnemy.AddBuff(buff);
            }
        }

        LorlabexWeapon Hook = (LorlabexWeapon)collider.gameObject.GetComponent(typeof(LorlabexWeapon));

        if (Hook != null)
        {
            print("garpun");
            StartCoroutine(disableObtacleForTime());
        }
    }
    public void OnTriggerExit(Collider collider)
    {
        //if colider are on target layer Mask
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;

        // Matching is by exact object name. Any other object on the mask, even with HealthPlayer,
        // leaves the flag set.
        if (collider.gameObject.name != "Player")
            return;

        HealthPlayer Hp = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));

        if (Hp != null)
        {
            ifPlayerOnIt = false;
        }
    }
}
