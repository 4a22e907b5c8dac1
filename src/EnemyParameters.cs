/*
 * Serializable bag of enemy settings for timing, movement, dash, stamina, support attacks and path
 * following, edited in the Unity inspector and holding no logic.
 */
using UnityEngine;

[System.Serializable]
public class EnemyParameters
{
    [Range(0, 1.5f)]
    public float PrepareToAttackTimer;
    [Range(0, 5)]
    public float Speed = 0.5f;
    [Range(0, 3)]
    public float PrepareTo_Go_AttackTimer = 0.5f;
    [Range(0, 5)]
    public float WaitForStartTimer = 1f;


    /// <summary>
    /// The slider starts at 0.5, so the inspector cannot set a zero attack distance, though code
    /// still can.
    /// </summary>
    [Range(0.5f, 20)]
    public float DistanceToAttack = 1;
    public bool canMoveBack = true;

    [Space(10)]
    [Header("Dash")]
    public float DashDuration = 0.15f;
    public float DashForce = 100;
    [Space(10)]
    public float StaminaRegenSpeed = 0.2f;
    public int MaxStamina = 100;




    public bool ifSupportEnemy;
    public float supportAttackChance;

    public GameObject PartAfterDeath;

    [Space(10)]
    [Header("WayFinder")]

    [Range(1, 10)]
    public float GoAroundTimer = 3;
    [Range(1, 10)]
    public float DistanceForFollow = 3;





}
