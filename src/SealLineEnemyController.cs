/*
 * Enemy variant that holds still between attacks, as its plain counterpart does, then charges once
 * GoAroundTimer passes. Hits give it a fixed-strength knockback that LateUpdate decays. While it
 * slides, the impulse bounces off walls and leaves trails spaced by speed.
 */
using UnityEngine;

public class SealLineEnemyController : EnemyController
{
    public GameObject weaponTale;

    public float kickBackForce = 1f;

    public float TaleTime = 1f;
    protected float TaleTimer;

    public override void AfterAttack()
    {
        agent.ResetPath();
        WaitingToStartTimer = 0;
        SwitchStatus("BackFromPlayer");
        State.isAfterAttack = false;
        State.IsWaitingToStart = true;
    }

    public override void DestBackFromPlayer()
    {
        if (BackFromPlayerTimer < Parameters.GoAroundTimer)
        {
            agent.ResetPath();
        }
        else
        {
            SwitchStatus("GoToAttack");
            State.IsWaitingToStart = true;
            agent.ResetPath();
            return;
        }
    }

    public override void addImpulseFromEnemy(Vector3 someVec, float attackNum, float someKickPower = 0f)
    {
        // Each attackNum is applied only once, so repeated calls for the same hit are ignored.
        if (LastHitNum != attackNum) LastHitNum = attackNum;
        else return;

        someVec.y = 0f;
        // The push is always kickBackForce strong, whatever someVec's length, and stays
        // horizontal.
        ImpulseForce = someVec.normalized * kickBackForce;
        ifKicked = someKickPower > 0f;
    }

    public override void Update()
    {
        base.Update();

        if (isPaused) return;
        if (isDead) return;


        if (ImpulseForce.magnitude > .01f)
        {
            Vector3 wallCheckVec = CheckWallInStep_normal(ImpulseForce.normalized * .7f);
            // A wall within 0.7 units ahead reflects the impulse about the returned vector.
            if (wallCheckVec != Vector3.zero) ImpulseForce = Vector3.Reflect(ImpulseForce, wallCheckVec);

            if (weaponTale != null)
            {
                TaleTimer -= Time.deltaTime;
                if (TaleTimer < 0)
                {
                    // Faster slides leave denser trails: a TaleTime of 1 at an impulse of 2 gives
                    // 0.5 seconds between them.
                    TaleTimer = TaleTime/ImpulseForce.magnitude;
                    Vector3 pos = transform.position;
                    pos.y = 0;
                    Instantiate(weaponTale, pos, new Quaternion(0, 0, 0, 0));
                }
            }
        }
        else
        {
            // When the enemy is at rest, the timer is zeroed so the next slide spawns a trail at
            // once.
            TaleTimer = 0;
        }
    }
}
