/*
 * Bull damage handling: hits count only while the AI status is "WallStanned", after rejecting
 * unspawned, dead, immortal or repeated-attack hits; a lethal hit clamps health to zero, clears
 * frost and runs death.
 */
using UnityEngine;

public class BullHealthEnemy : HealthEnemy
{
    /// <summary>
    /// Overrides HealthEnemy's Update with an empty body.
    /// </summary>
    public override void Update()
    {
        
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        if (!_AIcontroller.State.IsSpawned)
            return false;

        if (CurrentHealth == 0)
            return false;

        if (_AIcontroller.State.ifImmortal)
            return false;

        // The attack id is stored before the stun check, so a hit that lands while not stunned
        // still blocks that same attack later.
        if (LastHitObject != attackNum)
        {
            LastHitObject = attackNum;
        }
        else
        {
            return false;
        }
        

        if(_AIcontroller.State.AIStatus != "WallStanned")
            return false;

        
        // A critical hit comes negative, as HealthEnemy takes it.
        CurrentHealth -= Mathf.Abs(damage);


        //анти фрост
        if (CurrentHealth <= 0)
        {
            if (frostEffectOnMe != null)
            {
                Destroy(frostEffectOnMe);
            }


            CurrentHealth = 0;
            RemoveFrost();
            ActionAfterDeath();

            _AIcontroller.DoDeath();

            return true;
        }
        
        _AIcontroller.GetDemage();


        return true;

    }
}
