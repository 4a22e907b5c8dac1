using UnityEngine;

/// <summary>
/// An enemy's state flags, read and written by its controller, melee and health. The controllers
/// switch behaviour on the AIStatus string. Frost and poison live here too: frostKoef 1 means no
/// frost, poisonPower 0 means no poison.
/// </summary>
public class AIState : MonoBehaviour
{
    public string AIStatus = string.Empty;

    public bool MeleeAttacking;
    public int ComboNum;

    public bool CanMelee = true;
    public bool CanMoveFreely = true;
    public bool CanDash = true;
    public bool CanGoBackSmall = true;
    public bool CanGoBackBig = true;
    public bool CanJumpFront = true;

    public bool IsShocked;
    public bool IsGettingDemage;
    public bool IsInAttackArea;
    public bool IsPreparingToAttack;
    public bool IsWaitingToStart;
    public bool InDialogueZone;
    public bool isDead;
    public bool isAfterAttack;
    public bool Dashing;
    public bool ifImmortal;
    public bool IsSpawned;
    public bool IsStanned;
    public bool ifRun;
    public bool ifTeleportIn;
    public bool onTerritory;
    public bool ifInShield;

    /// <summary>
    /// +1 or -1: the side the enemy circles the player on.
    /// </summary>
    public int GoAroundSide = 1;

    public bool IfFrost;
    public float frostKoef = 1f;
    public float frostTimer;
    public int poisonPower;
    public float poisonTimer;
    public float poisonSubTimer;

    /// <summary>
    /// Clears the combat flags and gives back every ability. isDead, GoAroundSide, AIStatus,
    /// IsSpawned and the buffs stay as they are: the subclasses and controllers set those.
    /// </summary>
    public virtual void Initialize()
    {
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
        ifImmortal = false;
        IsStanned = false;
    }

    /// <summary>
    /// The reset after an attack or a hit; for the base state the same as Initialize.
    /// </summary>
    public virtual void ToDefaultStates()
    {
        Initialize();
    }

    /// <summary>
    /// A dead enemy neither moves nor attacks.
    /// </summary>
    public virtual void ToDeathStates()
    {
        Initialize();
        isDead = true;
        CanMelee = false;
        CanMoveFreely = false;
        CanDash = false;
        CanGoBackSmall = false;
        CanGoBackBig = false;
        CanJumpFront = false;
    }

    public void RandomSide()
    {
        GoAroundSide = Random.value < 0.5f ? -1 : 1;
    }

    public void AnotherSide()
    {
        GoAroundSide = -GoAroundSide;
    }
}
