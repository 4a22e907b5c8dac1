using UnityEngine;

public class CoinMP : Coin {


	
	//event: get color
	public int	expaColor;
	
	//end event: get color
	
	/*start from MonoBehaviour*/
	//event: get color
	public override void PickUp(){
		// Grants one point of weapon experience for expaColor instead of money; cost is not used.
		GameManager.Instance.AddWeaponExpa( expaColor, 1 );
		Destroy( gameObject );
	}
	//end event: get color
}
