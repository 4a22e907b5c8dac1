using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Wall crystal. It breaks after numOfHits accepted hits or when destroyTimer runs out, and its
/// sprite changes with the hits left.
/// </summary>
public class Cristal : WallHP
{
    public float destroyTimer;
    private bool ifSelfDestroy;
    public int numOfHits = 3;
    public NavMeshObstacle navMeshObst;

    private int numOfHitsNow = 3;

    private float ShakeX;
    private float ShakeYSpeed = 0.8f;

    private Vector3 basePos;

    /// <summary>
    /// Left empty, so the base Awake does not run.
    /// </summary>
    public override void Awake()
    {
    }

    public override void Start()
    {
        base.Start();
        numOfHitsNow = numOfHits;
        basePos = transform.position;
        // A positive timer in the inspector makes the crystal break by itself. Zero or less never
        // does.
        if (destroyTimer > 0)
            ifSelfDestroy = true;
    }

    void Update()
    {
        if (ifSelfDestroy)
        {
            destroyTimer -= Time.deltaTime;
            if (destroyTimer < 0)
            {
                ifSelfDestroy = false;
                DestroyMe();
            }
        }

        // Shake example from 0.2: it moves +0.2 then -0.2, then +0.16 and -0.16, and so on. Each
        // pair cancels out and the size shrinks by 0.8 per pair. It stops after a pair once below
        // 0.01, so the object ends where it started.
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
        transform.Translate(ShakeTarget, Space.Self);

        if (ShakeX < 0.01f && ShakeX > -0.01f)
            ShakeX = 0;
    }
    public override void DoSomeWhenHit()
    {
        // Snaps back before a new shake so a hit during a shake cannot leave an offset.
        transform.position = basePos;
        ShakeX = 0.2f;
    }

    public override void DestroyMe()
    {


        BoxCollider boxColider = GetComponent<BoxCollider>();
        boxColider.enabled = false;

        // Setting zero makes every later TakeDamage return false.
        numOfHitsNow = 0;
        ActionAfterDeath();

        //бъекту нужно пофиксить сортировку слоев
        GetComponentInChildren<TestScript>().EnableLayerSort(false);

        //путь игрок сможет спокойно по нему ходить
        navMeshObst.enabled = false;

    }

    /// <summary>
    /// Whole again: undoes DestroyMe and the hit count as well as the sprite and health.
    /// </summary>
    public override void Reboot()
    {
        base.Reboot();
        numOfHitsNow = numOfHits;
        GetComponent<BoxCollider>().enabled = true;
        GetComponentInChildren<TestScript>().EnableLayerSort(true);
        navMeshObst.enabled = true;
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor)
    {
        //single hit in one attack
        if (numOfHitsNow == 0)
            return false;

        // A colorToHit of -1 takes any colour.
        if (!(colorToHit == -1) & !(colorToHit == someIntColor))
        {
            return false;
        }

        // A repeat of the same attack number counts once.
        if (LastHitObject != attackNum)
            LastHitObject = attackNum;
        else
            return false;

        numOfHitsNow--;
        DoSomeWhenHit();


        if ((ArtStates != null) & (ArtStates.Length > 0))
        {
            // Two hits left shows ArtStates[1], one left shows [2], and zero shows [3].
            if (numOfHitsNow == 1)
            {
                inSprite.sprite = ArtStates[2];
            }
            else if (numOfHitsNow == 2)
            {
                inSprite.sprite = ArtStates[1];
            }
        }


        if (numOfHitsNow == 0)
        {
            //финальный вид
            inSprite.sprite = ArtStates[3];
            numOfHitsNow = 0;
            DestroyMe();

            SoundManager.Instance.PlaySoundByName("snd_cristalCrash", transform.position);

            return true;
        }

        SoundManager.Instance.PlaySoundByName("snd_cristalHit", transform.position);

        return true;
    }
}
