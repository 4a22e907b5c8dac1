/*
 * Timed target. StartGame restores full health and arms a countdown of gameTime seconds. If the
 * countdown reaches zero, the object restores full health, stops, and sends GameFail to its parent.
 * Each distinct attack id deals damage once, and health reaching zero stops the object and sends
 * GameWin to the parent.
 */
using UnityEngine;

public class PowerObj : HitObject, CanTakeDamage
{
    public int MaxHealth = 100;

    int CurrentHealth;

    float gameTimer;
    public float gameTime = 10;

    public GameObject DamageNumber;

    int rulesColor = -1;
    public float LastHitObject { get; set; }
    private void Awake()
    {
        CurrentHealth = MaxHealth;
    }
    public void StartGame()
    {
        gameTimer = gameTime;
        CurrentHealth = MaxHealth;
        ifUsable = true;
    }
    void Update()
    {
        if (!ifUsable)
            return;
        gameTimer -= Time.deltaTime;
        if(gameTimer <= 0)
        {
            GameFail();
        }
    }
    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        if (!ifUsable)
            return false;
        if (CurrentHealth == 0)
            return false;
        // The same attackNum twice in a row counts once, so a swing with id 3 that touches over
        // several frames only damages on the first contact.
        if (LastHitObject != attackNum)
        {
            LastHitObject = attackNum;
        }
        else//уже получила урон
            return false;
        // A hit of the wrong colour shows a 0 number and counts as taken without lowering health.
        if(rulesColor != -1 && rulesColor != someIntColor)
        {
            AddDamageNumbers(0, true);
            return true;
        }
        CurrentHealth -= damage;

        AddDamageNumbers(damage, false);

        // Example: with MaxHealth 100, hits of 40, 40 and 40 leave 60, 20, then -20; the third hit
        // sends GameWin and clamps health to 0, and later hits return false.
        if (CurrentHealth <= 0)
        {
            EndGame();
            CurrentHealth = 0;

            return true;
        }
        return true;
    }
    void GameFail()
    {
        CurrentHealth = MaxHealth;
        ifUsable = false;
        transform.parent.SendMessage("GameFail");
    }

    void EndGame()
    {
        ifUsable = false;
        transform.parent.SendMessage("GameWin");
    }

    public void AddDamageNumbers(int damage, bool someBool = false)
    {
        // Zero damage shows a number only when someBool forces it, as for wrong-colour hits.
        if (damage == 0 && !someBool)
            return;
        GameObject number = Instantiate(DamageNumber, transform.position + new Vector3(0, 0, 0.5f), new Quaternion(0, 0, 0, 0));
        number.SendMessage("SetNumber", damage);
    }
    //какой-либо урон
    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }
}
