using UnityEngine;

/// <summary>
/// Base for objects that gather energy from enemies that come within absorbDistanse. Each absorb
/// adds energyForOne, and subclasses react through the DoActionWhenAbsorb and DoActionWhenFull
/// hooks. ifActivated is left for subclasses to check.
/// </summary>
public class AbsorbObject : MonoBehaviour {
	public 	Animator	anima;
	
	public int		energyNow;
	protected bool		ifFull;
	
	public float	absorbDistanse = 1f;
	public int		energyNeed = 100;
	public int		energyForOne = 10;
	
	protected bool			ifActivated = true;
	
	public virtual void CheckAbsorbDistanse( EnemyControllerBase someEnemy ){
		if( ( transform.position - someEnemy.transform.position ).magnitude < absorbDistanse ){
			AbsorbEnergy( someEnemy );
		}
	}
	
	public virtual void AbsorbEnergy( EnemyControllerBase someEnemy ){
		if( ifFull ){
			return;
		}
		energyNow += energyForOne;
		// Full fires only when a gain goes past energyNeed. With a need of 100 and 10 per absorb,
		// the tenth absorb reaches exactly 100 and still counts as an ordinary absorb; the
		// eleventh clamps to 100 and fills. After that, ifFull blocks gains until SetEnergyToZero.
		if( energyNow > energyNeed ){
			energyNow = energyNeed;	
			ifFull = true;
			DoActionWhenFull();
		}else{	
			DoActionWhenAbsorb();
		}
	}
	
	public virtual void DoActionWhenAbsorb(){
	}
	
	public virtual void DoActionWhenFull(){
	}
	
	public virtual void SetEnergyToZero(){
		ifFull = false;
		energyNow = 0;
	}
	
	public virtual void Activate(){
		ifActivated = true;
	}
	
	public virtual void Deactivate(){
		ifActivated = false;
	}
}
