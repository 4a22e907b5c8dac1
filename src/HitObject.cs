/*
 * A base for hittable scene objects. Both damage methods return false, rejecting every hit, until
 * a subclass overrides them.
 */
using UnityEngine;

public class HitObject : MonoBehaviour, CanTakeDamage
{
    public bool ifUsable;
    public Animator anima;
    public virtual bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        return false;
    }

    public virtual bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }
}
