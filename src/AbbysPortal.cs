/*
 * Works as a portal the player interacts with. When a player collider enters the trigger, the
 * portal registers itself with GameManager as the current interactive object and shows its icon.
 * The first DoIt call activates an inactive portal and shows its activation visual. Later DoIt
 * calls put the player into conversation state and load levelName through a Preloader spawned
 * under the GUI.
 */
using UnityEngine;

public class AbbysPortal : MonoBehaviour {
		
	public LayerMask		CollisionMask;
	public string			levelName;
	public GameObject		Preloader;	
	public Animator			iconAnima;
	
	public GameObject		animaActivate;
	public bool				ifActivated = true;
		
	void Start(){
		iconAnima.gameObject.SetActive( false );
		iconAnima.SetBool( "IfOn", false );
		
		animaActivate.SetActive( ifActivated );
	}
    	
	public virtual void ReleaseIt(){
	}
	
	public virtual void DoIt(){
		if( !ifActivated ){
			ifActivated = true;
			
			DoActivateAnima();
		}else{
			// If levelName is empty, an activated portal does nothing when used.
			if( levelName == "" ){
				return;
			}
			
			GameManager.Instance.Player.OnConversationStart( transform ); 
		
			// The preloader is parented to the GUI manager and its local position is reset to
			// zero, so it sits at the GUI origin before SyncLoadLevel runs.
			GameObject	pr = Instantiate( Preloader, Vector3.zero, Quaternion.identity ); 
			pr.transform.SetParent( GUIManager.Instance.transform );
			pr.transform.localPosition = Vector3.zero;
			pr.GetComponent<Preloader>().SyncLoadLevel(levelName);
		}
	}
	
	void DoActivateAnima(){
		animaActivate.SetActive(true);
	}
	
	//my trigger stuff
	public virtual void  OnTriggerEnter (Collider  collider){
		// Shifts a 1 to the collider's layer bit and tests it against the mask. For example, layer
		// 8 passes only if bit value 256 is set in CollisionMask.
		if( (CollisionMask.value & 1<<collider.gameObject.layer) == 0 ) return;
		if( collider.gameObject.GetComponent(typeof(HealthPlayer)) == null ) return;
		
		GameManager.Instance.SetInteractiveObject(this);
		iconAnima.gameObject.SetActive( true );
		iconAnima.SetBool( "IfOn", true );
	}
	
	
	public virtual void  OnTriggerExit (Collider  collider){
		if( (CollisionMask.value & 1<<collider.gameObject.layer) == 0 ) return;
		if( collider.gameObject.GetComponent( typeof(HealthPlayer ) ) == null ) return;
 		
		GameManager.Instance.RemoveInteractiveObject(this);
		iconAnima.SetBool( "IfOn", false );
	}
}
