/*
 * Lingering fire patch that hurts players in CollisionMask through TakeDamageBg. It re-arms its
 * trigger every 0.5 s (the first time after 0.3 s) with a new RandomNum, fades its sprite during
 * the last third of removeTime, and is destroyed when removeTimer runs out.
 */
using UnityEngine;

public class FireTail : BaseMagic {
    public float removeTime = 3;
    BoxCollider boxCollider;
    float removeTimer = 0;
    float randomNumTimer = 0.3f;
    public SpriteRenderer spriteRenderer;
    // Use this for initialization
    void Start () {
        RandomNum = Random.value;
        boxCollider = GetComponent<BoxCollider>();
        removeTimer = removeTime;
    }

    public override void Update()
    {
        randomNumTimer -= Time.deltaTime;
        if (randomNumTimer < 0)
        {
            randomNumTimer = 0.5f;
            RandomNum = Random.value;
            boxCollider.enabled = false;
        } else
        {
            boxCollider.enabled = true;
        }

        removeTimer -= Time.deltaTime;
        // With removeTime 3, the fade starts once 1 s is left. Each frame, alpha moves a
        // Time.deltaTime*2 fraction of the way toward 0, so it eases out rather than reaching zero
        // exactly.
        if(removeTimer < removeTime/3)
        {
            spriteRenderer.color = Color.Lerp(spriteRenderer.color, new Color(1, 1, 1, 0), Time.deltaTime *2);
        }

        if (removeTimer < 0 )
        {
            Destroy(gameObject);
        }
    }

    public override void OnTriggerEnter(Collider collider)
    {
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        HealthPlayer tmpHealth = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));
        if (tmpHealth != null && tmpHealth.TakeDamageBg(Damage, RandomNum, false) )
        {
        }
    }
}
