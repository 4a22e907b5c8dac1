/*
 * Resets the shared AI flags that the enemy controllers read and write. Initialize clears combat,
 * damage and movement flags, clears death, sets GoAroundSide to 1 and the status to
 * "BackFromPlayer". ToDefaultStates first runs the base Initialize, then clears the same combat
 * and movement flags but leaves isDead, GoAroundSide and AIStatus as they were.
 */
using UnityEngine;

public class AIStateFollovingBombJump : AIState
{
    public override void Initialize()
    {
        ifImmortal = false;
        MeleeAttacking = false;
        ComboNum = 0;

        CanMelee = true;

        CanMoveFreely = true;
        CanDash = true;
        CanGoBackSmall = true;
        CanGoBackBig = true;
        CanJumpFront = true;


        IsShocked = false;
        IsGettingDemage = false;

        IsInAttackArea = false;
        IsPreparingToAttack = false;
        IsWaitingToStart = false;

        InDialogueZone = false;

        isDead = false;
        isAfterAttack = false;

        Dashing = false;
        GoAroundSide = 1;

        AIStatus = "BackFromPlayer";
    }

    public override void ToDefaultStates()
    {
        // The base reset runs first so that the assignments below override anything it sets.
        base.Initialize();
        ifImmortal = false;
        MeleeAttacking = false;
        ComboNum = 0;

        CanMelee = true;

        CanMoveFreely = true;
        CanDash = true;
        CanGoBackSmall = true;
        CanGoBackBig = true;
        CanJumpFront = true;


        IsShocked = false;
        IsGettingDemage = false;

        IsInAttackArea = false;
        IsPreparingToAttack = false;
        IsWaitingToStart = false;

        InDialogueZone = false;

        isAfterAttack = false;

        Dashing = false;
    }

}
