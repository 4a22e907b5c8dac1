/*
 * Timed block that ignores collisions with the player's capsule and counts BoomTimer down in
 * Update. When the timer runs out, it spawns Bomb on the ground plane and removes itself 0.1 s
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockWithTimer : BaseMagic {
    [Space(10)]
    public float BoomTimer;
    bool ifBoom = false;
    public GameObject Bomb;

    void Start()
    {
        Physics.IgnoreCollision(GameManager.Instance.Player.GetComponent<CapsuleCollider>(), GetComponent<BoxCollider>());
    }

    public override void Update()
    {
        if (ifBoom)
        {
            StartCoroutine(WaitForRemoveObj());
        } else {
            BoomTimer -= Time.deltaTime;
            if (BoomTimer < 0)
            {
                ifBoom = true;
                Vector3 tmpVec = transform.position;
                // Bomb is placed at height 0, whatever the block's own height.
                tmpVec.y = 0;
                Instantiate(Bomb, tmpVec, transform.rotation);
            }
        }
    }
    IEnumerator WaitForRemoveObj()
    {

        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject);
    }

    /// <summary>
    /// These empty overrides keep the block still and unrotated and stop the base trigger from
    /// dealing damage.
    /// </summary>
    public override void setVelosity(Vector3 someVec)
    {
    }

    public override void OnTriggerEnter(Collider collider)
    {
    }
}
