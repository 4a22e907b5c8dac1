using UnityEngine;
using System.Collections;

/// <summary>
/// Charges from enemy energy through AbsorbObject and lights orbs in proportion to energyNow. When
/// full, it spawns a ready effect and switches on its collider, either right away or after
/// turningOnTime seconds, depending on ifBoomOnHit. The first hit while on spawns a boom effect and
/// schedules a reset 0.4 s later. The reset through UseIt(false) clears energy, orbs, collider and
/// animator state, ready for the next charge.
/// </summary>
public class AbsorbCircle : AbsorbObject, CanTakeDamage {	
	private bool 	ifCharged;
	private bool	ifOn;
	private float	turningOnTimer;
	public float	turningOnTime = 1f;	
	public bool		ifBoomOnHit = true;
	
	public bool		noDemageToEnemy;
	public LayerMask CollisionMask;
	public int		Damage;
	
	public float 	ShockTime = 0.1f;
	public float	KnockBackForce = 0.5f;
	public Vector3	velosity = Vector3.zero;
	
	private Collider		boxCollider;
	
	private float		RandomNum;
	
	public GameObject		energyReadyObj;
	private GameObject		energyReady;
	
	public GameObject[]		energyOrbs;
	public GameObject		boomSpawnObj;
	
	public GameObject		inAbsorbZoneEff;
	
	private bool			ifBoomed;

	public override void DoActionWhenFull(){
		UseIt( true );
	}
	
	public override void DoActionWhenAbsorb(){
		for( int i = 0; i < energyOrbs.Length; i++){
			// Orb i lights once energy reaches (energyNeed / orb count) * (i+1), using integer
			// division. For example, energyNeed 100 with 4 orbs gives thresholds of 25, 50, 75 and
			// 100.
			if( energyNow >= ( energyNeed / energyOrbs.Length ) * (i+1) ){							
				energyOrbs[i].SetActive( true );
			}
		}
	}
	
	public void UseIt( bool someIfOn ){
		if( someIfOn ){
			turningOnTimer = turningOnTime;			
		}
		
		// The ready effect is spawned only on the change from uncharged to charged, so repeated
		// UseIt(true) calls do not stack effects.
		if( !ifCharged & someIfOn ){
			energyReady = Instantiate( energyReadyObj, anima.transform.position + Vector3.forward, energyReadyObj.transform.localRotation );
			DisableAllOrbs();
			anima.SetBool( "ifCharged", someIfOn );
		}
		ifCharged = someIfOn;
		// Turning off clears the boom latch and calls SetEnergyToZero, which also clears ifFull so
		// absorbing can start again. It then disables the collider and resets the animator flag.
		if( !someIfOn ){
			ifBoomed = false;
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
			
			if( !ifBoomOnHit ){
				turningOnTimer -= Time.deltaTime;
				if( turningOnTimer < 0 ){
					turningOnTimer = turningOnTime;
					ifOn = true;
					boxCollider.enabled = true;	
				}	
			}else{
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
		boxCollider = GetComponent<Collider>();
		
		// Advances the animator by half a second, then calls UseIt with ifOn, which is still
		// false, so the object starts uncharged with its collider disabled.
		anima.Update( 0.5f );
		UseIt( ifOn );
	}
	
	public virtual bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false){
		if( !ifActivated ) return false;		
		if( !ifOn ) return false;
		
		// ifBoomed lets only the first hit in a charge cycle spawn the boom and schedule the
		// reset. TakeDamage returns false on every path.
		if( !ifBoomed ){
			ifBoomed = true;		
			StartCoroutine ( WaitForRemoveObj() );
			
			Destroy( energyReady );
			energyReady = null;			
			Instantiate( boomSpawnObj, anima.transform.position + Vector3.forward * 2, boomSpawnObj.transform.localRotation );
		}
		
		return false;
	}
	
	public virtual bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false ){
		return false;
	}
	
	IEnumerator WaitForRemoveObj()	{
		yield return new WaitForSeconds(0.4f);
		UseIt( false );
	}	
}
