/*
 * A spike trap driven by UseIt and its animator. UseIt(true) starts the open animation, and the
 * collider and nav obstacle turn on only when an animation event calls DoSomeAnimaEvent.
 * UseIt(false) closes the animation and disables both at once. While on, an entering HealthPlayer
 * takes DamagePlayer and is knocked away with KnockBackForce times 50. An entering HealthEnemy
 * takes Damage, is knocked with plain KnockBackForce and gets HitEffect one unit above it.
 */
using System;
using UnityEngine;
using UnityEngine.AI;


public class GroundPeak : MonoBehaviour
{
    public Animator anima;
    private bool ifOn;
    private float stayONTimer;
    public float timeToStayON = 1f;
    public LayerMask CollisionMask;
    public int Damage;
    public int DamagePlayer;
    private BoxCollider boxCollider;
    private NavMeshObstacle navMeshObstacle;
    private float RandomNum;
    public GameObject HitEffect;
    //ShockTime -  шок перед началом атаки
    public float ShockTime = 0.1f;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;

    public Vector3 velosity = Vector3.zero;

    public void UseIt(bool someIfOn)
    {
        ifOn = someIfOn;
        // The animator bool is set on every call, but the colliders are only switched here when
        // turning off.
        anima.SetBool("ifOpen", ifOn);
        if (ifOn == false)
        {
            boxCollider.enabled = ifOn;
            navMeshObstacle.enabled = ifOn;
        }
    }
    void Update()
    {

    }

    public void DoSomeAnimaEvent(string someStr)
    {
        // Any event string enables both, so each animation event that targets this method re-arms
        // the trap.
        boxCollider.enabled = true;
        navMeshObstacle.enabled = true;
    }
    void Awake()
    {
        RandomNum = UnityEngine.Random.value;
        boxCollider = GetComponent<BoxCollider>();
        navMeshObstacle = GetComponent<NavMeshObstacle>();
        // Starts the animator half a second in before the first frame.
        anima.Update(0.5f);
    }

    public void OnTriggerEnter(Collider collider)
    {
        // The ifOn flag also guards against a collider left enabled after a close that no event
        // has followed.
        if (ifOn == false)
            return;
        //if colider are on target layer Mask
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
            return;

        HealthPlayer Hp = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));

        if (Hp != null)
        {
            //знакомимся с контроллером
            PlayerCotroller PController = collider.gameObject.GetComponent<PlayerCotroller>();

            RandomNum = UnityEngine.Random.value;
            //пробуем нанести урон если все ссед

            if (Hp.TakeDamage(DamagePlayer, RandomNum, ShockTime, -1))
            {
                //задать отталкивание
                //вычесляем отталкивание
                velosity = (PController.transform.position - transform.position).normalized;
                // Knockback is flattened to the ground plane. A player offset (3,0,4) gives
                // (0.6,0,0.8), and with KnockBackForce 0.5 the impulse is (15,0,20).
                velosity.y = 0;


                //говорим ему куда его толкнули.
                PController.addImpulseFromEnemy(velosity * KnockBackForce * 50, RandomNum);
            }

        }


        HealthEnemy HpEnemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));


        if (HpEnemy != null)
        {
            //знакомимся с контроллером
            EnemyControllerBase enemyController = collider.gameObject.GetComponent<EnemyControllerBase>();


            RandomNum = UnityEngine.Random.value;
            // Both hits pass colour -1, and the knockback and effect follow only if the damage is
            // accepted.
            if (HpEnemy.TakeDamage(Damage, RandomNum, ShockTime, -1))
            {

                //задать отталкивание
                //вычесляем отталкивание
                velosity = (HpEnemy.transform.position - transform.position).normalized;
                velosity.y = 0;

                //говорим ему куда его толкнули.
                enemyController.addImpulseFromEnemy(velosity * KnockBackForce, RandomNum, 0);

                Instantiate(HitEffect, collider.gameObject.transform.position + Vector3.up * 1, transform.rotation);
            }
        }

    }

}
