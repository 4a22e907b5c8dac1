/*
 * A weapon pickup the player must hold. Entering the trigger registers it as the interactive
 * object and shows the icon. DoIt starts a doTime countdown, flags the player as being in a
 * dialogue zone, plays the upgrade animation and spawns two effects, while ReleaseIt cancels them.
 * When the countdown ends, TakeIt grants weaponToGet, swaps live art for broken art, fires the
 * LuaTrigger and destroys the object. With no icon and no live art, entering grants the weapon at
 * once.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class GetWeapon : MonoBehaviour {
	public LayerMask CollisionMask;
	
	public int		weaponToGet = 1;
	private	bool	inUse;
	public float	doTime = 1f;
	private float	doTimer = 1f;
	
	public Animator	iconAnima;
	
	public GameObject	artLive;
	public GameObject	artBroken;
	
	public GameObject	objToDisable;
	
	private bool		ifUsed;
	
	public GameObject	powerIn;
	public GameObject	powerEnd;
	
	private GameObject		powerInObj;
	private GameObject		powerEndObj;
	
	void Start(){
		if( artBroken != null ){
			artBroken.SetActive( false );	
		}
		
		doTimer = doTime;
		if( iconAnima != null ){
			iconAnima.gameObject.SetActive( false );
			iconAnima.SetBool( "IfOn", false );		
		}
	}
	
	public virtual void ReleaseIt(){
		inUse = false;
		GameManager.Instance.Player.BehaviorState.InDialogueZone = false;
		
		// Stops the in-effect's emission so its particles fade out, and destroys the end effect.
		if( powerInObj != null ){
			DisableEmission( powerInObj );
			Destroy( powerEndObj );
		}
		
		GameManager.Instance.Player.StartUpgradeGetAnima( false, false );
	}
	
	public virtual void DoIt(){		
		doTimer = doTime;
		inUse = true;
		GameManager.Instance.Player.BehaviorState.InDialogueZone = true;
		
		
		GameManager.Instance.Player.StartUpgradeGetAnima( true, false );
		
		
		
		powerInObj = Instantiate( powerIn, GameManager.Instance.Player.transform.position + Vector3.forward, powerIn.transform.localRotation ); 
		powerEndObj = Instantiate( powerEnd, GameManager.Instance.Player.transform.position + Vector3.forward, powerEnd.transform.localRotation ); 
	}
	
	private void Update () {
		if( ifUsed ){
			return;
		}
		
		if( inUse ){
			doTimer -= Time.deltaTime;
			
			// After use, Update returns early, and the countdown runs only while inUse is set by
			// DoIt.
			if( doTimer < 0){
				TakeIt();
			}
		}
	}
	
	private void TakeIt(){
		DisableEmission( powerInObj );
		GameManager.Instance.Player.StartUpgradeGetAnima( false, true );
		
		if( objToDisable != null ){
			objToDisable.SetActive( false );
		}
		
		GameManager.Instance.AddWeaponsToUse( weaponToGet );
		ifUsed = true;
		
		GameManager.Instance.RemoveInteractiveObject( this );
		
		inUse = false;
		iconAnima.SetBool( "IfOn", false );		
		
		if( artBroken != null ){
			artBroken.SetActive( true );	
		}
		
		if( artLive != null ){
			artLive.SetActive( false );
		}
		
		// Disabling the component stops Update from running TakeIt again before Destroy takes
		// effect.
		enabled = false;
		
		// Needs a LuaTrigger component on the same object; OnUse runs whatever that Dialogue
		// System trigger is set to do.
		gameObject.GetComponent<LuaTrigger>().OnUse();
		
		Destroy( gameObject );
		
	}
	
	private void DisableEmission( GameObject someObj ){
		ParticleSystem[]	someArray = someObj.GetComponentsInChildren<ParticleSystem>();
		
		foreach (  ParticleSystem myPart in someArray ) {
			
			// Turning off looping and emission stops new particles while the existing ones play
			// out.
			myPart.loop = false;
			ParticleSystem.EmissionModule em =  myPart.emission;
			em.enabled = false;
		}
	}
	
	public  virtual void  OnTriggerEnter (Collider  collider){
		if( ifUsed ){			
			return;
		}
		
		if( ( CollisionMask.value & 1<<collider.gameObject.layer)==0 ) return;
		
		// With neither an icon nor live art, there is no interaction step, so the weapon is
		// granted as soon as a masked collider enters.
		if( iconAnima == null && artLive == null){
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
		// Leaving the trigger clears inUse, so an unfinished countdown can no longer reach TakeIt.
		inUse = false;
		iconAnima.SetBool( "IfOn", false );
	}
	

	
	/*----end------from MonoBehaviour-----------*/
	
	
} 
