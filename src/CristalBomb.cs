/*
 * A bomb crystal that counts accepted hits of its own colour or colour 0, ignoring a repeated
 * attackNum. When the count reaches zero it arms and runs destroyTimer down in Update. It then
 * spawns boomSpawnObj, runs every ActionAfter component on the object and destroys itself. Each
 * accepted hit snaps it back to basePos and starts a shake that dies away.
 */
using UnityEngine;


[SelectionBase]
public class CristalBomb : HitObject
{
    //time to inactive!
    public float destroyTimer;
    bool ifBoomSoon = false;
    public int numOfHits = 3;
    private int numOfHitsNow = 3;

    public float LastHitObject { get; set; }
    public int colorNum;
    private ActionAfter[] AfterDeathActions;
    public GameObject boomSpawnObj;

    //тряска перед взрывом какие-то проблемы с извлечением позций во время тряски
    private float ShakeX = 0;
    private float ShakeYSpeed = 0.8f;
    private Vector3 basePos;

    public void Awake()
    {
    }

    public void Start()
    {
        anima.Update(UnityEngine.Random.value);
        numOfHitsNow = numOfHits;
        basePos = transform.position;
    }

    void Update()
    {
        // The animator's ifBoom flag follows the armed state every frame, so the pre-explosion
        // animation starts on the frame after arming.
        anima.SetBool("ifBoom", ifBoomSoon);
        if (ifBoomSoon)
        {
            destroyTimer -= Time.deltaTime;
            if (destroyTimer < 0)
            {
                ifBoomSoon = false;
                DestroyMe();
                // Returns at once because the object is already queued for destruction.
                return;
            }
        }

        //тряска
        if (ShakeX == 0)
            return;

        //если есть тряска
        //делаем паренй кординат 
        Vector2 ShakeTarget = new Vector2(ShakeX, 0);

        //если сила тряски отрицательна увеличиваем кординату
        if (ShakeX < 0)
            ShakeX *= ShakeYSpeed;

        //идем в другую сторону
        ShakeX = -ShakeX;
        // Starting from 0.2, the offsets run +0.2, -0.2, +0.16, -0.16, +0.128, and so on. Only
        // negative values are scaled by 0.8, so each pair cancels and the object settles back near
        // basePos.
        transform.Translate(ShakeTarget, Space.Self);

        if (ShakeX < 0.01f && ShakeX > -0.01f)
            ShakeX = 0;







    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        // Accepts only colorNum or the neutral colour 0. A hit that fails this check doesn't
        // consume attackNum.
        if ((someIntColor != colorNum) & (someIntColor != 0))
            return false;

        if (LastHitObject != attackNum)
            LastHitObject = attackNum;
        else
            return false;

        numOfHitsNow--;

        // Uses ==, so hits after zero push the count negative and don't restart a timer that is
        // already running.
        if (numOfHitsNow == 0)
        {
            ifBoomSoon = true;

        }


        DoSomeWhenHit();



        return true;

    }


    public void DoSomeWhenHit()
    {
        transform.position = basePos;
        ShakeX = 0.2f;

    }

    public void DestroyMe()
    {

        Instantiate(boomSpawnObj, transform.position, boomSpawnObj.transform.localRotation);
        ActionAfterDeath();

        Destroy(gameObject);



    }

    public void ActionAfterDeath()
    {
        // The components are fetched at death time, so ActionAfter components added after Start
        // still run.
        AfterDeathActions = GetComponents<ActionAfter>();
        foreach (ActionAfter action in AfterDeathActions)
            action.DoIt();
    }
}
