/*
 * Holds the player's flags as public fields, with no logic beyond Initialize. The ability flags
 * and canPressBut start true and every other field starts false or zero; Initialize writes back
 * exactly those declared values, so calling it gives the same state as a freshly added component.
 */
using UnityEngine;

/// <summary>
/// The player's state flags, read and written by PlayerCotroller, CharacterMelee, HealthPlayer and
/// InputController.
/// </summary>
public class CharacterBehaviorState : MonoBehaviour
{
    public bool IsDead;
    public bool InDialogueZone;
    public bool InDoor;

    public bool CanMoveFreely = true;
    public bool CanDash = true;
    public bool CanMagic = true;
    public bool CanMelee = true;
    public bool canPressBut = true;

    public bool Dashing;
    public bool Running;
    public bool stayNoMove;
    public int VerticalMove;

    public bool IsGettingDemage;
    public bool IsShocked;
    public bool IsClue;
    public float clueTimer;

    public bool MeleeAttacking;
    public bool MagicAttacking;
    public bool MagicTargeting;
    public bool Kicking;
    public bool isStartNewAttack;
    public bool isWaitingForNextAttack;
    public bool IsQteAttack;
    public bool PreparingHardAttack;
    public int ComboNum;
    public int magicFireCountLeft;

    /// <summary>
    /// Back to a living player standing free, with every ability.
    /// </summary>
    public void Initialize()
    {
        // The assignments follow the same groups as the declarations, and each one sets only its
        // own field, so their order does not matter.
        IsDead = false;
        InDialogueZone = false;
        InDoor = false;

        CanMoveFreely = true;
        CanDash = true;
        CanMagic = true;
        CanMelee = true;
        canPressBut = true;

        Dashing = false;
        Running = false;
        stayNoMove = false;
        VerticalMove = 0;

        IsGettingDemage = false;
        IsShocked = false;
        IsClue = false;
        clueTimer = 0;

        MeleeAttacking = false;
        MagicAttacking = false;
        MagicTargeting = false;
        Kicking = false;
        isStartNewAttack = false;
        isWaitingForNextAttack = false;
        IsQteAttack = false;
        PreparingHardAttack = false;
        ComboNum = 0;
        // The counters go back to 0 along with the flags, so neither ComboNum nor
        // magicFireCountLeft keeps a value past the reset.
        magicFireCountLeft = 0;
    }
}
