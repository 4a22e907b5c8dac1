/*
 * When something on a layer outside CollisionMask collides, physics is told to ignore it against
 * this object's BoxCollider.
 */
using UnityEngine;

public class CollideOnlySomeOne : MonoBehaviour
{

    public LayerMask CollisionMask;
    public GameObject Owner;
    void OnCollisionEnter(Collision collision)
    {
        if ((CollisionMask.value & (1 << collision.gameObject.layer)) == 0)
        {
            Physics.IgnoreCollision(collision.collider, GetComponent<BoxCollider>());
            return;
        }
    }
}
