/*
 * Holds an enemy's health and shield and turns hits into damage, shield loss, stun, frost and
 * death on the EnemyControllerBase of the same object. TakeDamage first filters a hit: not
 * spawned, health already 0, immortal, or the same attackNum as the last hit. Behind a shield it
 * either drains the shield or, while stunned, hurts health. Otherwise colour rules pick the
 * damage, and the hit kills or sets shock, stun and frost. Update ends the shock after
 * CantThinkPowerTime, and Reboot restores the values that Start recorded.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthEnemy : MonoBehaviour, CanTakeDamage {
    /// <summary>
    /// Found in Awake; almost every method uses it without a null check, so the controller must be
    /// on the same object.
    /// </summary>
    public EnemyControllerBase _AIcontroller {get; set;}
    public GameObject frostEffectOnMe {get; set;}
    public float CantThinkTimer {get; set;}
    public float CantThinkPowerTime {get; set;}
    public float LastHitObject {get; set;}

    public int MaxHealth, CurrentHealth;
    [SerializeField] private int baseHP;
    [SerializeField] public int CurrentHealth_shield = 100;
    [SerializeField] private int baseHP_shield;

    public int PointsWhenDestroyed;
    [SerializeField] public GameObject HurtEffect;
    [SerializeField] public GameObject DestroyEffect;
    [SerializeField] public GameObject DamageNumber;
    [SerializeField] public GameObject frostEffect;
    
    public void Awake() {
        CantThinkTimer = 0;
        CantThinkPowerTime = 0;
        LastHitObject = 0;

        _AIcontroller = GetComponent<EnemyControllerBase>();
    }
    public void Start() {
        // The value set in the inspector becomes both MaxHealth and the reset value used by
        // Reboot, so it must be set before Start.
        baseHP = CurrentHealth;
        MaxHealth = CurrentHealth;
        baseHP_shield = CurrentHealth_shield;
    }
    // Update is called once per frame
    public virtual void Update()
    {
        // Shock time builds up only while IsShocked; for example, a broken shield sets the limit
        // to 5, so the shock ends after more than 5 seconds.
        if(_AIcontroller.State.IsShocked)
        {
            CantThinkTimer +=Time.deltaTime;
            if(CantThinkTimer > CantThinkPowerTime)
            {
                // IsStanned is cleared here only when frost was active; otherwise it is left as it
                // is.
                if(_AIcontroller.State.IfFrost) {
                    _AIcontroller.State.IsStanned = false;
                }
                _AIcontroller.State.IfFrost = false;
                RemoveFrost();
                _AIcontroller.State.IsShocked = false;
                CantThinkTimer = 0;
                // Shield enemies get a full shield back at the end of every shock.
                if(_AIcontroller.ifShieldEnemy)
                {
                    _AIcontroller.ShieldRestore();
                    CurrentHealth_shield = baseHP_shield;
                }
            }
        }
    }

    public virtual bool TakeDamage(int damage, float attackNum, float _stanTime,  int someIntColor, bool ifFrost  = false) {
        if (!_AIcontroller.State.IsSpawned) {
            return false;
        }
        if (CurrentHealth == 0) {
            return false;
        }
        
        if (_AIcontroller.State.ifImmortal) {
            return false;
        }
            
         // A hit with the same attackNum as the last accepted one is ignored, so one attack that
         // touches several times counts once.
         if(LastHitObject != attackNum)
        {
            LastHitObject =attackNum;
        }
        else
        {
            return false;
        }

        if(_AIcontroller.State.ifInShield)
        {
            // A matching shield colour drains only the shield and shows no number. Reaching 0
            // stuns the enemy for 5 seconds and stops its combo.
            if(!_AIcontroller.State.IsStanned && someIntColor == _AIcontroller.shieldColor)
            {
                damage = Mathf.Abs(damage);

                CurrentHealth_shield -=damage;
                if(CurrentHealth_shield <= 0)
                {
                    CantThinkPowerTime = 5;
                    _AIcontroller.State.IsStanned = true;
                    _AIcontroller._EnemyMelee.stopCombo();
                    _AIcontroller.State.IsShocked = true;
                }
                
            }
            else if(_AIcontroller.State.IsStanned)
            {
                // While the shield enemy is stunned, bodyColor -1 lets any colour through to
                // health.
                if(_AIcontroller.bodyColor == -1 || _AIcontroller.bodyColor == someIntColor)
                {
                    AddDamageNumbers(damage);
                    damage = Mathf.Abs(damage);
                    CurrentHealth -=damage;

                    if (CurrentHealth <= 0) {
                        CurrentHealth = 0;
                        _AIcontroller.DoDeath();
                        ActionAfterDeath();
                        return true;
                    }
                }
            }
            // Every hit that reaches the shield branch returns true, even one with the wrong
            // colour that changed nothing.
            return true;
        }

        // colorToHit -1 accepts any colour. A mismatch shows a forced 0 and leaves health
        // untouched, but the shock logic below still runs.
        if(_AIcontroller.colorToHit != -1 && _AIcontroller.colorToHit != someIntColor)
        {   
            AddDamageNumbers(0, true); //нулевой урон не для цвета
        }

        else
        {
            if(_AIcontroller.colorToHit == someIntColor && damage>1 && someIntColor >-1)
            {
                // A matching colour with damage above 1 gives a bonus: 5 becomes 7 and is negated
                // to -7, so it is shown large, and health still drops by 7.
                damage = (int)(damage * 1.5f);
                damage = - Mathf.Abs(damage);
            }
            AddDamageNumbers(damage);
            damage = Mathf.Abs(damage);
            CurrentHealth -= damage;
        }
        


        if (CurrentHealth <= 0) {
            if(frostEffectOnMe != null)
            {   
                Destroy(frostEffectOnMe);
            }
            // Clamping to 0 makes every later TakeDamage return false at the health check.
            CurrentHealth = 0;
            RemoveFrost();
            _AIcontroller.DoDeath();
            ActionAfterDeath();
            return true;
        } 

        else if(!_AIcontroller.State.IfFrost) {
            // The stun length is replaced only when the enemy is not frozen. Frost needs both a
            // prefab and ifFrost.
            CantThinkPowerTime = _stanTime;

            if (frostEffect != null && ifFrost) {
                _AIcontroller.State.IfFrost = ifFrost;
                _AIcontroller.State.MeleeAttacking = false;
                AddFrost();
            }
        } 
        
        // When the controller reacts to hits and is in a melee attack, the combo is not stopped,
        // and GetDemage runs only for a stun of at least 1 second.
        if (_AIcontroller.CheckReactionOnHit() && _AIcontroller.State.MeleeAttacking) {
            _AIcontroller.State.IsShocked = true;
            if (_AIcontroller.State.IsStanned) {
                return true;   
            }
            if (_stanTime >=1 && !ifFrost && !_AIcontroller.State.IfFrost) {
                _AIcontroller._EnemyMelee.resetAttackState();
                _AIcontroller.State.IsStanned = true;
                _AIcontroller.GetDemage();
            }

            
            return true;
            
        }
        
        _AIcontroller._EnemyMelee.stopCombo();
        _AIcontroller.State.IsShocked = true;
        if (_AIcontroller.State.IsStanned) {
            return true;   
        }

        // A stun of 1 second or more, without frost, resets the attack and sets IsStanned. Shorter
        // stuns only play the hit reaction below.
        if (_stanTime >=1 && !ifFrost && !_AIcontroller.State.IfFrost) {
            _AIcontroller._EnemyMelee.resetAttackState();
            _AIcontroller.State.IsStanned = true;
            _AIcontroller.GetDemage();
            return true;  
        }
       
        _AIcontroller.GetDemage();
        return true;
    }


    public void AddDamageNumbers( int damage, bool someBool = false) {
        // Damage of 0 and 1 is hidden unless someBool forces it, as the colour-mismatch path does.
        if(damage == 0 & !someBool)
        {
            return;
        }
        if(damage == 1 & !someBool)
        {
            return;
        }
        // Negative values mark bonus hits: the number is shown as its absolute value at double
        // scale.
        if(damage < 0)
        {
            var damageShow = Instantiate(DamageNumber, transform.position + new Vector3(0, 0, 0.5f), new Quaternion(0, 0, 0, 0));
            damageShow.SendMessage("SetNumber", Mathf.Abs(damage));
            damageShow.transform.localScale = Vector3.one * 2;
        }
        else
        {
            var damageShow = Instantiate(DamageNumber, transform.position + new Vector3(0, 0, 0.5f), new Quaternion(0, 0, 0, 0));
            damageShow.SendMessage("SetNumber", damage);
        }
    }
    /// <summary>
    /// Shocks the enemy without damage; a frozen enemy keeps its current stun length.
    /// </summary>
    public void AddStanTime(float _stanTime) {
        if (!_AIcontroller.State.IfFrost) {
            CantThinkPowerTime = _stanTime;
        }
        _AIcontroller._EnemyMelee.stopCombo();
        _AIcontroller.State.IsShocked = true;
        if (_AIcontroller.State.IsStanned) {
            return ;

        }

    }    
 
    /// <summary>
    /// Uses the same filters as TakeDamage but skips shield, colour and stun. Damage is subtracted
    /// as given, and a number is shown only when asked.
    /// </summary>
    public bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false) {
        if (!_AIcontroller.State.IsSpawned) {
            return false;
        }
        if (CurrentHealth == 0) {
            return false;
        }

        if (_AIcontroller.State.ifImmortal) {
            return false;
        }
              
         if(LastHitObject != attackNum)
        {
            LastHitObject =attackNum;
        }
        else
        {
            return false;
        }

        CurrentHealth -= damage;
        if(ifShowNumber)
        {   
            AddDamageNumbers(damage);
        }

        if (CurrentHealth <= 0) {

            if(frostEffectOnMe != null)
            {   
                Destroy(frostEffectOnMe);
            }
            CurrentHealth = 0;
            RemoveFrost();
            _AIcontroller.DoDeath();
            ActionAfterDeath();
            return true;
        }
        return true;
    }


    public void AddFrost() {
        SoundManager.Instance.PlaySoundByName("snd_ggFrizeEnemy",  transform.position);
        frostEffectOnMe = Instantiate(frostEffect, transform.position, transform.rotation);
        frostEffectOnMe.transform.SetParent(transform, false);
        // The effect is parented without keeping its world position, then placed 0.77 along local
        // z.
        frostEffectOnMe.transform.localPosition = Vector3.zero + new Vector3(0,0,0.77f);

        _AIcontroller.SetCollider(true);
    }

    public void RemoveFrost() {
        _AIcontroller.SetCollider(false);
        if(frostEffectOnMe != null)
       {   
            Destroy(frostEffectOnMe);
        }
    }

    public void  DestroyObject()
     {
        // Destroys the parent object, so this expects the enemy to sit under a parent.
        Destroy(gameObject.transform.parent.gameObject);
    }
    
    public void ActionAfterDeath() {
        // Each ActionAfter component on this object gets DoIt, in GetComponents order.
        var someComps = GetComponents<ActionAfter>();
        foreach(var someComp in someComps)
        {
            someComp.DoIt();
        }
    }
    public void AddBuff(GameObject someBuff) {
        var buff = someBuff.GetComponent<Buff>();
        // Frost is checked first, so a buff with both frostKoef below 1 and poison applies only
        // the frost.
        if(buff.frostKoef < 1)
        {
            _AIcontroller.State.frostKoef = buff.frostKoef;
            _AIcontroller.State.frostTimer = buff.buffTimer;
            _AIcontroller.AddFrost_bg();
        }
        else if(buff.poisonPower >0)
        {
            _AIcontroller.State.poisonPower = buff.poisonPower;
            _AIcontroller.State.poisonTimer = buff.buffTimer;
            _AIcontroller.AddPoison_bg();
        }
    }

    /// <summary>
    /// Restores only this component's values from Start. IsSpawned and other controller state are
    /// left as they are.
    /// </summary>
    public virtual void Reboot() {
        CantThinkTimer = 0;
        CantThinkPowerTime = 0;
        LastHitObject = 0;
        RemoveFrost();
        CurrentHealth = baseHP;
        CurrentHealth_shield = baseHP_shield;
    }

}
