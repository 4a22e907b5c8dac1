/*
 * Keeps hit points for one damageable boss part. TakeDamage ignores hits while the part is
 * disabled, already at zero health, or hit again by the same attack number. Otherwise it subtracts
 * the damage, spawns a floating number and disables the part once health runs out. TurnON restores
 * full health.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BossBaby_health : HitObject, CanTakeDamage
{
    /// <summary>
    /// Attack number of the last accepted hit; a hit with the same number is ignored, so one attack
    /// counts only once.
    /// </summary>
    public float LastHitObject { get; set; }

    public GameObject DamageNumber;

    public BossControllerBase bossBase;

    private int nowHP;

    public int maxHP = 100;

    private void Start()
    {
        this.nowHP = this.maxHP;
    }

    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        if (!this.ifUsable)
        {
            return false;
        }
        if (this.nowHP == 0)
        {
            return false;
        }
        if (this.LastHitObject != attackNum)
        {
            this.LastHitObject = attackNum;
        }
        else
        {
            return false;
        }
        this.nowHP -= damage;
        this.AddDamageNumbers(damage);
        // Example: with maxHP 100, four hits of 30 leave 70, 40, 10 and then -20, which is clamped
        // to 0.
        if (this.nowHP <= 0)
        {
            this.ifUsable = false;
            this.nowHP = 0;
        }
        return true;
    }

    public void AddDamageNumbers(int damage)
    {
        if (damage == 0)
        {
            return;
        }
        // SendMessage calls SetNumber on the spawned object's components, passing the damage
        // value.
        UnityEngine.Object.Instantiate<GameObject>(this.DamageNumber, base.transform.position + new Vector3(0f, 0f, 0.5f), Quaternion.identity).SendMessage("SetNumber", damage);
    }

    public void TurnON()
    {
        this.ifUsable = true;
        this.nowHP = this.maxHP;
    }
}
