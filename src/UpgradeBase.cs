using UnityEngine;

/// <summary>
/// A base pickup that calls the virtual PickUp when a collider on a CollisionMask layer enters its
/// trigger; subclasses provide the effect.
/// </summary>
public class UpgradeBase : MonoBehaviour
{
    public LayerMask CollisionMask; //маска колизий
    
    public virtual void OnTriggerEnter(Collider collider)
    {
        //проверяем, попали ли мы
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }

        PickUp();
    }

    public virtual void PickUp()
    {

      
    }

}
