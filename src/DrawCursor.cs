/*
 * Holds a collision layer mask and two empty virtual trigger handlers that subclasses can
 * override.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DrawCursor : MonoBehaviour
{
    public LayerMask CollisionMask;

    public virtual void OnTriggerEnter(Collider collider)
    {

    }
    public virtual void OnTriggerExit(Collider collider)
    {

    }
}
