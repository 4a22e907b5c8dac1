/*
 * Puzzle piece that stores its zone and an index; both damage handlers ignore every hit and return
 * false unless a subclass overrides them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MGHitObject : HitObject, CanTakeDamage
{
    public MGZoneBase mgZone { get; set; }
    public int mgObjectNum { get; set; }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        return false;
    }
    //какой-либо урон
    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }
}
