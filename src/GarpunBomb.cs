/*
 * A bomb that, once the base hit-and-aim sequence calls StartMove, gets one impulse at speedMax
 * along the flattened aim direction. It is then moved by its Rigidbody, because Update is
 * overridden without calling the base movement. lifeTime counts down from spawn whether or not it
 * has been launched. At expiry it spawns BoomObj, hands the camera back to the player and destroys
 * itself.
 */
using UnityEngine;

public class GarpunBomb : MoveGarpunBase
{
    public Animator _anima;
    public GameObject BoomObj;
    public LayerMask CollisionMask;
    public LayerMask CollisionWallMask;
    private float RandomNum;
    private Rigidbody m_Rigidbody;
    private bool ifUsed;

    [Space(10)]
    public int Damage = 10;
    //ShockTime -  шок перед началом атаки
    public float ShockTime = 0.1f;
    [Header("отталкивание врага ударом")]
    public float KnockBackForce = 0.5f;

    public GameObject HitEffect;
    public SpriteRenderer bgArt;

    public float lifeTime = 2;
    float randomNumTimer = 0.3f;

    void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        RandomNum = UnityEngine.Random.value;
    }


    private void OnEnable()
    {
        if (ifUsed)
        {
            // On every enable after the first, the animator jumps one second ahead. ifUsed marks
            // that the first enable has already happened.
            _anima.Update(1);
        }
        ifUsed = true;
    }

    public override void addForce(Vector3 some)
    {
        // y is zeroed after normalizing, so tilted input loses length. For example, (1,1,0)
        // becomes (0.707,0,0) times speed, not a full speed push.
        some = some.normalized;
        some.y = 0;
        some *= speed;

        m_Rigidbody.AddForce(some, ForceMode.Impulse);
    }

    public override void Update()
    {
        if (ifTargeting)
        {
            MoveTargetCursor(GameManager.Instance.FreeTargetVector);
        }

        lifeTime -= Time.deltaTime;
        if (lifeTime < 0)
        {
            // Setting lifeTime to 100 stops this branch from firing again during the 0.1 s before
            // the object is removed.
            lifeTime = 100;
            SpawnBoom();
            GameManager.Instance.Camera.RemoveCameraTarget(transform, 0.5f);
            GameManager.Instance.Camera.AddCameraTarget(GameManager.Instance.Player.transform, 1, 1, 0, new Vector2(0, 0));
            Destroy(gameObject, 0.1f);
            return;
        }
    }

    void SpawnBoom()
    {
        Instantiate(BoomObj, transform.position, new Quaternion(0, 0, 0, 0), transform.parent.transform);
    }

    public override void StartMove()
    {
        TargetVector.y = 0;
        m_Rigidbody.AddForce(TargetVector.normalized * speedMax, ForceMode.Impulse);
    }

}
