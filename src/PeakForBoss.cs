/*
 * A spike trap that other code switches with UseIt. Switching it on opens the animator's ifOpen
 * state and starts a timer, and Update switches it off after timeToStayON seconds. The damaging
 * collider is enabled only by the animation event DoSomeAnimaEvent and is disabled whenever the
 * trap turns off. Hits reach ShahmatController pieces through DoPeakHit.
 */
using UnityEngine;

public class PeakForBoss : MonoBehaviour
{
    public Animator anima;
    public float timeToStayON = 1f;

    private bool ifOn;
    private float stayONTimer;

    public LayerMask CollisionMask;                     //маска колизий
    public int Damage;
    private BoxCollider boxCollider;
    private float RandomNum;
    public GameObject HitEffect;

    public void UseIt(bool someIfOn)
    {
        if (someIfOn)
        {
            stayONTimer = timeToStayON;
        }

        ifOn = someIfOn;

        anima.SetBool("ifOpen", ifOn);

        // Turning the trap on does not enable the collider here; that waits for the animation
        // event.
        if (!ifOn)
        {
            boxCollider.enabled = ifOn;
        }
    }

    void Update()
    {
        if (ifOn)
        {
            stayONTimer -= Time.deltaTime;
            if (stayONTimer < 0)
            {
                stayONTimer = timeToStayON;
                UseIt(false);
            }
        }
    }

    public void DoSomeAnimaEvent(string someStr)
    {
        boxCollider.enabled = true;
    }

    void Awake()
    {
        RandomNum = Random.value;
        boxCollider = GetComponent<BoxCollider>();
        // ifOn still holds its default false at this point, so UseIt starts the trap closed with
        // its collider disabled.
        anima.Update(0.5f);
        UseIt(ifOn);
    }

    public void OnTriggerEnter(Collider collider)
    {
        //проверяем, попали ли мы
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }

        ShahmatController piece = (ShahmatController) collider.gameObject.GetComponent(typeof (ShahmatController));
        if (piece != null)
        {
            piece.DoPeakHit(Damage);
        }
    }

}
