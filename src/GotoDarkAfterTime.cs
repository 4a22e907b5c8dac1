/*
 * A physics projectile that is pushed by a horizontal impulse and, lifeTime seconds after Awake,
 * turns off its collider and fades its sprite toward dark grey for about 2.2 seconds. Enabling the
 * object again replays the fade from the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GotoDarkAfterTime : MoveGarpunBase
{
    public LayerMask CollisionMask;
    public LayerMask CollisionWallMask;
    public float lifeTime =2f;
    
    private Rigidbody m_Rigidbody;
    private Color baseColor = Color.white;
    private bool ifUsed;
    public SpriteRenderer spriteRenderer;

    private void Awake() {
        m_Rigidbody = GetComponent<Rigidbody>();
        StartCoroutine(ChangeDeathColor());
    }
    void OnEnable()
    {
        // The first OnEnable comes right after Awake. Only later enables reach anima.Update, and
        // they start the fade again, which hiding the object stopped.
        if(ifUsed)
        {
            anima.Update(1);
            StartCoroutine(ChangeDeathColor());
        }
        ifUsed = true;
    }

    public override  void addForce(Vector3 some)
    {
        // Normalizing happens before y is zeroed, so the impulse is only full speed for flat
        // input: (1,1,0) becomes (0.707,0,0) and gets 0.707 × speed.
        some = some.normalized;
        some.y = 0;
        some *= speed;
        m_Rigidbody.AddForce(some,  ForceMode.Impulse);
    }
    /// <summary>
    /// The empty override stops the base class's per-frame logic from running for this projectile.
    /// </summary>
    public override void Update() {
    }  

    public virtual IEnumerator ChangeDeathColor() {
        
        
        yield return new WaitForSeconds(lifeTime);
        this.GetComponent<Collider>().enabled = false; 
         float time = 0;
        while (2.2f >time ) {
            time += Time.deltaTime;
            // Each frame moves the colour a deltaTime×2 share of the way, about 3% at 60 fps, so
            // the loop ends by elapsed time rather than by reaching the grey.
            spriteRenderer.color = Color.Lerp(spriteRenderer.color, new Color(0.3f,0.3f,0.3f), Time.deltaTime*2);
            yield return 0;
        }

    }
}
