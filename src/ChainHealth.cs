/*
 * Keeps hit points for one breakable chain. Hits are ignored while the chain is disabled, already
 * at zero health, or hit again by the same attack number. Each accepted hit subtracts its damage
 * and spawns a floating number. The hit that empties health disables the chain and tells its boss
 * that one chain has broken; TurnON restores it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChainHealth : HitObject, CanTakeDamage
{
    /// <summary>
    /// Attack number of the last accepted hit; a repeated number is rejected, so one attack damages
    /// the chain only once.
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
        if (this.nowHP <= 0)
        {
            // This block runs on only one hit, because later hits stop at the checks above. The
            // boss is told once, and the cast throws if bossBase is not a GoldTronController.
            this.ifUsable = false;
            this.nowHP = 0;
            ((GoldTronController)this.bossBase).BreakOneChain();
        }
        return true;
    }

    public void AddDamageNumbers(int damage)
    {
        if (damage == 0)
        {
            return;
        }
        UnityEngine.Object.Instantiate<GameObject>(this.DamageNumber, base.transform.position + new Vector3(0f, 0f, 0.5f), new Quaternion(0f, 0f, 0f, 0f)).SendMessage("SetNumber", damage);
    }

    public void TurnON()
    {
        // Resets health without telling the boss; GoldTron restarts its broken-chain count itself
        // when it gets up.
        this.ifUsable = true;
        this.nowHP = this.maxHP;
    }
}
