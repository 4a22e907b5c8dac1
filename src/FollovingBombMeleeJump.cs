/*
 * Turns a melee call into a delayed explosion. Melee arms a countdown, Update ticks it down and
 * calls Boom once, and Boom spawns the Bomb at ground level under the parent and then deactivates
 * the parent. Reboot clears the flags and the timer so the sequence can run again.
 */
using UnityEngine;

public class FollovingBombMeleeJump : EnemyMeleeBase {
    public GameObject SpawnEffect;
    public GameObject Bomb;
    public GameObject jumpSpawnObj;
    public float PrepareToAttackTime = 1f;
    float PrepareToAttackTimer = 1;
    bool ifPrepareToBoom, ifReadyToBoom;
    
    public override void Awake()
    {
        // Expects a parent with an EnemyControllerBase; the cast in GotoIdle further requires it
        // to be a FollovingBombJump.
        _AIcontroller = transform.parent.gameObject.GetComponent<EnemyControllerBase>();
    }
    public override void Melee() 
    {
        // Melee calls made while armed return here, so the sound and timer reset happen once per
        // arming.
        if (ifPrepareToBoom)
        {
            return;
        }
        SoundManager.Instance.PlaySoundByName("snd_BombPreBoom", transform.position);
        ifPrepareToBoom = true;
        PrepareToAttackTimer = PrepareToAttackTime;
        _AIcontroller.State.IsSpawned = true;
    }
    public override void Update()
    {
        if (!ifPrepareToBoom)
        {
            return;
        }
        PrepareToAttackTimer -= Time.deltaTime;
        // ifReadyToBoom keeps Boom from repeating while the timer stays negative; with
        // PrepareToAttackTime 1, Boom runs on the first frame after about one second.
        if (PrepareToAttackTimer < 0 && !ifReadyToBoom)
        {
            ifReadyToBoom = true;
            Boom();
        }
    }
    void Boom() {
        Vector3 center = transform.parent.transform.
            position;
        // Y is zeroed so the bomb spawns at ground height whatever the parent's height.
        center.y = 0f;
        Object.Instantiate(Bomb, center, new Quaternion(0, 0, 0, 0));
        // Disabling the parent also stops this child's Update.
        transform.parent.gameObject.SetActive(false);
    }
    void getUp()
    {
        _AIcontroller.State.IsStanned = false;
        _AIcontroller.State.IsShocked = false;
    }
    void spawned()
    {
        if (SpawnEffect != null)
        {
            Object.Instantiate(SpawnEffect, transform.parent.transform.position, new Quaternion(0, 0, 0, 0));
            if (_AIcontroller.State.AIStatus != "OnTerritory") SoundManager.Instance.PlaySoundByName("snd_Spawn", transform.position);
        }
        _AIcontroller.State.IsSpawned = true;
        
    }
    void spawnSomeOnJump()
    {
        Vector3 center = transform.parent.transform.
            position;
        center.y = 0f;
        Object.Instantiate(jumpSpawnObj, center, new Quaternion(0, 0, 0, 0));
        SoundManager.Instance.PlaySoundByName("snd_BombGrounded", transform.position);

        GotoIdle();
    }
    void GotoIdle()
    {
        ((FollovingBombJump)_AIcontroller).DoAfterJumpTimer();
    }

    public void Reboot()
    {
        // Both flags must clear, or Melee would return early and Update would never call Boom
        // again.
        ifPrepareToBoom = ifReadyToBoom = false;
        PrepareToAttackTimer = PrepareToAttackTime;
    }
}
