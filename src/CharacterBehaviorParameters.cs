using UnityEngine;

/// <summary>
/// The player's movement tuning, set in the inspector.
/// </summary>
public class CharacterBehaviorParameters : MonoBehaviour
{
    public float MovementSpeed = 210f;
    public float vertSpeedKoef = 1f;
    public float DashForce = 10f;
    public float DashDuration = 0.2f;
    public float DashCooldown = 0.5f;
}
