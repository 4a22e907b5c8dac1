/*
 * Wanders a NavMesh agent between random Waypoints. Update detects arrival, waits stayTimer
 * seconds through DoStay, then picks another point, which may be the same one. It also flips the x
 * scale to face the agent's horizontal velocity.
 */
using UnityEngine;
using UnityEngine.AI;

public class WaypointMove : MonoBehaviour
{
    public Transform[] Waypoints;
    private NavMeshAgent agent;
    private Vector2 _direction;
    float nowTimer;
    public Animator anima;
    bool ifRunning;
    public float stayTimer = 1;
    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        _direction = Vector2.left;

    }

    // Use this for initialization
    void Start()
    {
        agent.SetDestination(Waypoints[Random.Range(0, Waypoints.Length)].position);
    }

    // Update is called once per frame
    void Update()
    {
        float remaining = agent.remainingDistance;
        // Arrival needs a finite remaining distance, a complete path and less than 0.1 left.
        if (remaining != float.PositiveInfinity && agent.pathStatus == NavMeshPathStatus.PathComplete && remaining < 0.1f)
        {
            DoStay();

            ifRunning = false;
        }
        else
        {
            ifRunning = true;
        }

        // Converting Vector3 to Vector2 keeps x and y, and flip reads only x.
        _direction = agent.velocity;
        flip();
    }



    void DoStay()
    {
        nowTimer += Time.deltaTime;
        if (nowTimer >= stayTimer)
        {
            nowTimer = 0;
            agent.SetDestination(Waypoints[Random.Range(0, Waypoints.Length)].position);
        }
    }

    void flip()
    {
        // When x is zero the scale is left unchanged, so a stopped agent keeps its last facing.
        if (_direction.x > 0)
        {
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        else if (_direction.x < 0)
        {
            transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }

    }
}
