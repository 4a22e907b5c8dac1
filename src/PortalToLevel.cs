/*
 * A level exit. A matching collider entering the trigger starts a conversation on the player with
 * this transform, then a preloader is spawned under the GUI manager and asked to load levelName.
 */
using UnityEngine;

/// <summary>
/// телепорт по отметке на другой уровень 
/// </summary>
public class PortalToLevel : MonoBehaviour
{
    public LayerMask CollisionMask; //маска колизий
    public string levelName;
    public GameObject Preloader;

    public virtual void OnTriggerEnter(Collider collider)
    {
        //проверяем, попали ли мы
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        // An empty levelName leaves the portal inert: nothing is spawned and the player is not
        // touched.
        if (levelName == string.Empty) return;
        GameManager.Instance.Player.OnConversationStart(transform);
        GameObject preload = Instantiate(Preloader, Vector3.zero, Quaternion.identity);
        preload.transform.SetParent(GUIManager.Instance.transform);
        preload.transform.localPosition = Vector3.zero;
        preload.GetComponent<Preloader>().SyncLoadLevel(levelName);

    }
}
