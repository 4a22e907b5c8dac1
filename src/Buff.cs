using UnityEngine;

/// <summary>
/// Effect carried by a spell or hazard prefab and applied through HealthEnemy.AddBuff. A frostKoef
/// below 1 is frost (it multiplies the enemy's speed); otherwise a poisonPower above 0 is poison
/// damage every half second. Either lasts buffTimer seconds.
/// </summary>
public class Buff : MonoBehaviour
{
    public float frostKoef = 1f;
    public int poisonPower;
    public float buffTimer = 3f;
}
