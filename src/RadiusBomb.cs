/*
 * Bomb that flies toward where the player stood at Start, then arms and explodes. It moves until
 * it is within 0.2 of that point or a wall ray hits. Then it shows radiusObj, waits boomTimer, and
 * enables its sphere collider and boom animation for boomingTimer before destroying itself.
 * Trigger hits count only in that boom window and damage both enemies and the player.
 */
using UnityEngine;

public class RadiusBomb : BaseMagic
{
    Vector3 endPos;

    bool ifWaitForBoom;
    bool ifBooming;

    public GameObject radiusObj;
    SphereCollider SphColl;

    public float boomTimer = 1;
    public float boomingTimer = 0.5f;
    void Start()
    {
        radiusObj.SetActive(false);
        SphColl = GetComponent<SphereCollider>();
        SphColl.enabled = false;
        RandomNum = Random.value;
        // The target is fixed here, so later player movement does not steer the bomb.
        endPos = GameManager.Instance.Player.transform.position;

        velosity = (endPos - transform.position).normalized;
        
    }

    public override void Update()
    {
        // The stages run in order: flying (both flags false), waiting (ifWaitForBoom), then
        // booming (ifBooming).
        if (ifWaitForBoom)
        {
            boomTimer -= Time.deltaTime;

            if (boomTimer < 0)
            {
                ifWaitForBoom = false;
                ifBooming = true;

                // The collider is enabled only now, so nothing is touched during flight or the
                // wait.
                SphColl.enabled = true;

                anima.GetComponent<Animator>().SetTrigger("ifBoom");
            }

        }
        else
        {
            if (ifBooming)
            {
                boomingTimer -= Time.deltaTime;
                if (boomingTimer<0)
                {
                    ifBooming = false;
                    Destroy(this.gameObject);
                }
            }
            else
            {
                // The arrival check runs before the move, so the stage switches on the frame after
                // the bomb reaches the target.
                if ((endPos - transform.position).magnitude < 0.2f)
                {
                    ifWaitForBoom = true;
                    radiusObj.SetActive(true);
                }

                // The step is scaled by frame time relative to 0.01656635 s. A frame twice that
                // long moves twice as far, but never past the target.
                float frameScale = Time.deltaTime / 0.01656635f;
                transform.position += Vector3.ClampMagnitude(velosity * speed * frameScale, (endPos - transform.position).magnitude);

                CheckWall();
            }
        }
       
    }

    public override void CheckWall()
    {
        Debug.DrawLine(transform.position + Vector3.up*0.2f, transform.position + Vector3.up * 0.2f + velosity*0.5f); // debug ray
        RaycastHit hit;
        // A ray starting 0.2 up and reaching 0.5 along the flight direction against
        // CollisionWallMask arms the bomb just short of a wall.
        if(Physics.Raycast(transform.position + Vector3.up * 0.2f, velosity, out hit, 0.5f, CollisionWallMask.value))
        {
            ifWaitForBoom = true;
            radiusObj.SetActive(true);
        } 
    }


    public override void OnTriggerEnter(Collider collider)
    {
        // Contacts before the boom stage are ignored, even if the collider is already on.
        if (!ifBooming)
        {
            return;
        }

        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }

        HealthEnemy healthEnemy = (HealthEnemy)collider.gameObject.GetComponent(typeof(HealthEnemy));

        if (healthEnemy != null)
        {
            if (healthEnemy.TakeDamage(Damage, RandomNum, ShockTime, -1))
            {
                Instantiate(HitEffect, new Vector3(transform.position.x, anima.transform.position.y, transform.position.z), new Quaternion(0, 0, 0, 0));
            }
        }

        HealthPlayer healthPlayer = (HealthPlayer)collider.gameObject.GetComponent(typeof(HealthPlayer));

        if (healthPlayer != null)
        {
            if (healthPlayer.TakeDamage(Damage, RandomNum, ShockTime, -1))
            {
                Instantiate(HitEffect, collider.gameObject.transform.position, new Quaternion(0, 0, 0, 0));
            }
        }

  
    }


}
