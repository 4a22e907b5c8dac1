/*
 * Rigidbody piece that takes a flattened, speed-scaled impulse and fast-forwards its Animator by
 * one second on each re-enable after the first.
 */
using UnityEngine;

public class EnemyPart : MonoBehaviour
{
    private Rigidbody m_Rigidbody;
    public float speed = 2;
    private bool ifUsed;
    public Animator _anima;
	// Use this for initialization
    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
    }
    void OnEnable()
    {
        if (ifUsed)
        {
            _anima.Update(1);
        }
        ifUsed = true;
    }
    public void addForce(Vector3 some)
    {
        // Zeroing y keeps the push horizontal, so (1, 3, 2) with speed 2 becomes an impulse of (2,
        // 0, 4).
        some.y = 0;
        some *= speed;
        m_Rigidbody.AddForce(some, ForceMode.Impulse);
    }
	// Update is called once per frame
	void Update () {
		
	}

}
