/*
 * Absorbs enemy energy and lights five orbs as it fills. When full, it spawns a ready effect and
 * enables its box collider after turningOnTime seconds. While on, a masked collider with
 * ShahmatController entering the trigger receives DoPeakHit(Damage). The object then resets to
 * uncharged, destroys the ready effect and spawns a boom effect.
 */
using UnityEngine;

public class Gargulya : AbsorbObject {
	private bool 	ifCharged;
	private bool	ifOn;
	private float	turningOnTimer;
	
	public LayerMask CollisionMask;
	public int		Damage;
	
	private BoxCollider		boxCollider;
	
	private float		RandomNum;
	
	public GameObject		HitEffect;
	public GameObject		energyReadyObj;
	private GameObject		energyReady;
	
	public GameObject[]		energyOrbs;
	public GameObject		boomSpawnObj;
	
	public GameObject		inAbsorbZoneEff;	

	public override void DoActionWhenFull(){
		UseIt( true );
	}
	
	public override void DoActionWhenAbsorb(){
		// The loop fixes the orb count at five, so energyOrbs needs at least five entries. With
		// energyNeed 100, the thresholds are 20, 40, 60, 80 and 100.
		for( int i = 0; i < 5; i++){
			if( energyNow >= ( energyNeed / 5 ) * (i+1) ){							
				energyOrbs[i].SetActive( true );
			}
		}
	}
	
	public float			turningOnTime = 1f;
	public void UseIt( bool someIfOn ){
		if( someIfOn ){
			turningOnTimer = turningOnTime;			
		}
		
		// The ready effect is created only on the change from uncharged to charged.
		if( !ifCharged & someIfOn ){
			energyReady = Instantiate( energyReadyObj, anima.transform.position + Vector3.forward, energyReadyObj.transform.localRotation );
			DisableAllOrbs();
			anima.SetBool( "ifCharged", someIfOn );
		}
		ifCharged = someIfOn;
		if( !someIfOn ){
			SetEnergyToZero();
			ifOn = false;
			boxCollider.enabled = ifOn;
			anima.SetBool( "ifCharged", ifOn );
			
			DisableAllOrbs();
		}
	}

	private void Update () {
		if( !ifActivated ) return;
		
		CheckDistanceToPlayer();
		
		if( ifCharged & !ifOn ){
			
			// Counts down only while charged and not yet on. UseIt(true) reloads the timer at the
			// start of each charge.
			turningOnTimer -= Time.deltaTime;
			if( turningOnTimer < 0 ){
				turningOnTimer = turningOnTime;
				ifOn = true;
				boxCollider.enabled = true;	
			}
		}
	}
	
	
	private void CheckDistanceToPlayer(){
		if( ( transform.position -  GameManager.Instance.Player.transform.position ).magnitude <= absorbDistanse ){
			inAbsorbZoneEff.SetActive( true );
		}else{
			inAbsorbZoneEff.SetActive( false );
		}
	}
	
	private void DisableAllOrbs(){
		foreach( GameObject orb in energyOrbs){
			orb.SetActive( false );
		}
	}
	
	public void DoSomeAnimaEvent( string someStr ){
	}
	
	private void Awake(){
		RandomNum = Random.value;
		boxCollider = GetComponent<BoxCollider>();
		
		// Steps the animator by half a second, then calls UseIt with ifOn, which is false, so the
		// object starts uncharged with its collider off.
		anima.Update( 0.5f );
		UseIt( ifOn );
	}
	
	/*start from monobehaviour*/
	public void  OnTriggerEnter (Collider  collider){
		if( !ifActivated ) return;
		if( !ifOn ) return;
		if( ( CollisionMask.value & 1<<collider.gameObject.layer)==0 ) return;
		
		ShahmatController shah = (ShahmatController)collider.gameObject.GetComponent( typeof(ShahmatController ) );
		if( shah != null)
		{
			shah.DoPeakHit( Damage );
			UseIt( false );
			
			Destroy( energyReady );
			energyReady = null;
			Instantiate( boomSpawnObj, anima.transform.position + Vector3.forward * 2, boomSpawnObj.transform.localRotation );
		}	
	}
	
	/*end from monobehaviour*/
}
