/*
 * Takes hits and passes each new attack's damage to a BossControllerBase, spawning a floating
 * number.
 */
using UnityEngine;

public class BossHealth : HitObject, CanTakeDamage
{
	public GameObject DamageNumber;
    public BossControllerBase bossBase;

    public float LastHitObject { get; set; }

    override public bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }

    override public bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        if (!ifUsable)
            return false;

        // Each attackNum counts once; a value equal to the stored one, including the initial 0, is
        // refused.
        if (LastHitObject != attackNum)
            LastHitObject = attackNum;
        else
            return false;

        AddDamageNumbers(damage);

        bossBase.GetDamage(damage);
        return true;
    }

    public void AddDamageNumbers(int damage)
    {
        if (damage == 0)
            return;
        // Spawns the number 0.5 units forward in z and sends it the value through SetNumber.
        GameObject numberObj = Instantiate(DamageNumber, transform.position + new Vector3(0, 0, 0.5f), Quaternion.identity);
        numberObj.SendMessage("SetNumber", damage);
    }
}
