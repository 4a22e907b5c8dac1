/*
 * Hides the enable list at start. When a conversation ends, it shows those objects, hides the
 * disable list, then calls the player's OnConversationEnd through GameManager; null arrays and
 * entries are skipped.
 */
using UnityEngine;

public class DialogEndToPlayer : MonoBehaviour
{
    public GameObject[] targetToEnable;
    public GameObject[] targetToDisable;

    /// <summary>
    /// Only the enable list is touched here, so objects in the disable list keep their scene state
    /// until the conversation ends.
    /// </summary>
    void Start () {
        if( targetToEnable != null ) {
            foreach( GameObject target in targetToEnable ) {
                if( target != null ) {
                    target.SetActive( false );
                }
            }
        }
    }

    public void OnConversationEnd()
    {
        if( targetToEnable != null ) {
            foreach( GameObject target in targetToEnable ) {
                if( target != null ) {
                    target.SetActive( true );
                }
            }
        }
        if( targetToDisable != null ) {
            foreach( GameObject target in targetToDisable ) {
                if( target != null ) {
                    target.SetActive( false );
                }
            }
        }
        GameManager.Instance.Player.OnConversationEnd(null);
    }

}
