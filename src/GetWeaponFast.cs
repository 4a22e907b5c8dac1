/*
 * An instant weapon pickup. A masked collider that has a CanTakeDamage component registers the
 * pickup as the interactive object and shows the icon. A single DoIt grants weaponToGet, spawns
 * objToSpawn at the player if set, plays a sound, fires the LuaTrigger and destroys the object
 * after 0.1 s. Without an icon, entering grants the weapon directly.
 */
using UnityEngine;

using PixelCrushers.DialogueSystem;

public class GetWeaponFast : MonoBehaviour {
	public LayerMask CollisionMask;
	
	public int		weaponToGet = 1;
	
	public Animator	iconAnima;
	
	public GameObject	objToDisable;
	
	public GameObject	objToSpawn;
	
	private bool		ifUsed;

	
	void Start(){
		if( iconAnima != null ){
			iconAnima.gameObject.SetActive( false );
			iconAnima.SetBool( "IfOn", false );		
		}
	}
	
	public virtual void DoIt(){	
		// ifUsed makes the pickup act only once, even if DoIt is called again before the delayed
		// Destroy.
		if( ifUsed ){
			return;
		}		
		TakeIt();
	}
	
	private void Update () {
		if( ifUsed ){
			return;
		}
	}
	
	private void TakeIt(){				
		if( objToDisable != null ){
			objToDisable.SetActive( false );
		}
		
		GameManager.Instance.AddWeaponsToUse( weaponToGet );
		ifUsed = true;
		
		GameManager.Instance.RemoveInteractiveObject( this );
		
		iconAnima.SetBool( "IfOn", false );		
		
		enabled = false;
		
		if( objToSpawn != null ){
			Instantiate( objToSpawn, GameManager.Instance.Player.transform.position, Quaternion.identity ); 
		}
		
		SoundManager.Instance.PlaySoundByName( "snd_getRedWeapon",transform.position  );
		// Needs a LuaTrigger component on the same object.
		gameObject.GetComponent<LuaTrigger>().OnUse();
		
		Destroy( gameObject,0.1f );
	}
	
	public  virtual void  OnTriggerEnter (Collider  collider){
		if( ifUsed ){			
			return;
		}		
		if( ( CollisionMask.value & 1<<collider.gameObject.layer )==0 ) return;		
		// Beyond the layer mask, only colliders with a CanTakeDamage component can trigger the
		// pickup.
		CanTakeDamage someTaker = (CanTakeDamage)collider.gameObject.GetComponent( typeof(CanTakeDamage ) );
		if( someTaker == null ) return;		
		
		if ( iconAnima == null  ){
			GameManager.Instance.AddWeaponsToUse( weaponToGet ); 
			ifUsed = true;
			enabled = false;
			
			return;
		}
		GameManager.Instance.SetInteractiveObject(this);
		iconAnima.gameObject.SetActive( true );
		iconAnima.SetBool( "IfOn", true );
	}
	
	public  virtual void  OnTriggerExit (Collider  collider){
		if( ifUsed ){			
			return;
		}
		
		if( (CollisionMask.value & 1<<collider.gameObject.layer) == 0 ) return;
		
		GameManager.Instance.RemoveInteractiveObject(this);
		iconAnima.SetBool( "IfOn", false );
	}
}
