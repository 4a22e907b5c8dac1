/*
 * Wall that drops into place: it starts as a passable trigger with its art high above, and the art
 * descends with accelerating speed until BoomTimer runs out. At that point it snaps into its final
 * position, spawns Bomb, becomes solid and carves the navigation mesh. After LiveTimer more
 * seconds it is removed.
 */
using UnityEngine;
using System.Collections;

public class FallenWall : BaseMagic {
    [Space(10)]
    public float BoomTimer = 0.7f;
    public float LiveTimer = 20f;
    bool ifBoom = false;
    bool ifEnd = false;
    public GameObject Bomb;
    public GameObject wallArt;
    public Collider coll;
    public UnityEngine.AI.NavMeshObstacle navMeshObst;

    void Awake()
        {
        coll.isTrigger = true;
        // The obstacle stays off while the wall is falling, so agents can still path through the
        // spot until it lands.
        navMeshObst.enabled = false;
    }

    void Start () {
        // Snaps to a 2.56 grid. For x = 3.0: (3.0 + 1.28) / 2.56 = 1.67, floored to 1, giving
        // 2.56. Flooring keeps negative positions in their own cell: x = -1.5 gives -2.56.
        transform.position = new Vector3(2.56f * Mathf.FloorToInt((transform.position.x + 1.28f)/2.56f), 0, 2.56f * Mathf.FloorToInt((transform.position.z + 1.28f) / 2.56f));
        wallArt.transform.localPosition = new Vector3(0, 0, 30);
    }

	
	public override void Update () {
        if (!ifBoom)
        {
            BoomTimer -= Time.deltaTime;
            wallArt.transform.localPosition -= Vector3.forward * speed * Time.deltaTime;
            // Speed compounds by about 5% per second, so the fall accelerates; with speed 0.1 at
            // 60 frames per second, it is roughly 0.105 after one second.
            speed *= 1 + 0.05f * Time.deltaTime;
            if (BoomTimer < 0)
            {
                wallArt.transform.localPosition = new Vector3(0, 0, 1.33f);
                ifBoom = true;
                GameObject tmpPref = Instantiate(Bomb, transform.position, transform.rotation);
                coll.isTrigger = false;
                navMeshObst.enabled = true;
            }
        } else {
            if (!ifEnd)
            {
                LiveTimer -= Time.deltaTime;
                if (LiveTimer <0)
                {
                    // ifEnd keeps the removal coroutine from being started again on every later
                    // frame.
                    ifEnd = true;
                    StartCoroutine( WaitForRemoveObj());
                }
            }
        }
    }

    IEnumerator WaitForRemoveObj()
    {

        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject);
    }

    public override void setVelosity(Vector3 someVec)
    {
    }

    public override void OnTriggerEnter(Collider collider)
    {
    }
}
