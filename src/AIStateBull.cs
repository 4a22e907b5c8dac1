/*
 * Resets a bull enemy's AI flags: its three own movement flags plus the inherited combat and
 * restriction flags are set to one fixed starting pattern.
 */
using UnityEngine;

public class AIStateBull : AIState {

    public bool ifFlipEnds { get; set; }
    public bool ifPrepareToRun { get; set; }
    public bool ifStopping { get; set; }
    
    public AIStateBull()
    {

    }

    /// <summary>
    /// Full setup; unlike ToDefaultStates, it also clears isDead and sets GoAroundSide to 1.
    /// </summary>
    public override void Initialize()
    {
        // In both resets ifFlipEnds starts true and the other two bull flags start false.
        ifFlipEnds = true;
        ifPrepareToRun = false;
        ifStopping = false;
        //default
        MeleeAttacking = false;
        ComboNum = 0;

        //limitations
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
    }

    /// <summary>
    /// Mid-fight reset with the same values as Initialize, except that isDead and GoAroundSide are
    /// left untouched, so a dead bull stays dead after this reset.
    /// </summary>
    public override void ToDefaultStates()
    {
        ifFlipEnds = true;
        ifPrepareToRun = false;
        ifStopping = false;
        //default
        MeleeAttacking = false;
        ComboNum = 0;

        //limitations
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
