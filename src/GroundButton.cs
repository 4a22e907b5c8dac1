/*
 * A pressure plate that counts masked occupants. Trigger enter and exit adjust pushNum, and Update
 * applies the result only when the count has changed. It then sets every GroundPeak's UseIt, swaps
 * the up and down art, and sends openDoorFromPuzzle to the door if one is set.
 */
using UnityEngine;

public class GroundButton : MonoBehaviour {
	public GroundPeak[]		targets;
	public GameObject		doorToOpen;
	public GameObject		butUp;
	public GameObject		butDown;
	
	public LayerMask 		CollisionMask;
	
	private BoxCollider		boxCollider;
	
	private	int				pushNum;

	private bool			ifCanOnAgain = true;

	/// <summary>
	/// Starting at -1 makes the first Update differ from pushNum's initial 0, so the released state
	/// is applied again.
	/// </summary>
	private int				pushNumOld	= -1;
	
	private void Awake (){	
		boxCollider = GetComponent<BoxCollider>();
	}
	
	private void Start () {
		foreach(GroundPeak temp in targets ){
			temp.UseIt( false );	
		}
		PressBut( false );
	}
	
	void PressBut( bool someBool ){
		butUp.SetActive( !someBool );
		butDown.SetActive( someBool );
		
		if( doorToOpen != null ){
			doorToOpen.SendMessage("openDoorFromPuzzle", someBool);
		}
	}
	
	private void Update () {
		if( pushNumOld == pushNum ){
			return;	
		}
		
		// The plate is pressed while at least one counted occupant is present; a negative count is
		// clamped back to 0 after the targets are set.
		bool	buttonState = ( pushNum > 0 );
		foreach(GroundPeak temp in targets ){
			temp.UseIt( buttonState );	
		}	
		if( pushNum <= 0){
			pushNum = 0;
		}
		
		PressBut( buttonState );
		
		pushNumOld = pushNum;
	}
	
	public virtual void OnTriggerEnter (Collider  collider){
		if( (CollisionMask.value & 1<<collider.gameObject.layer) == 0 ) return;
		
		CanTakeDamage shah = (CanTakeDamage)collider.gameObject.GetComponent( typeof(CanTakeDamage ) );
		if( shah != null) {
			// A collider with both CanTakeDamage and MovingObject counts twice, and exit removes
			// both, so enter and exit stay balanced.
			pushNum++;
		}
		
		MovingObject movingObj = (MovingObject)collider.gameObject.GetComponent( typeof(MovingObject ) );
		if( movingObj != null){
			pushNum++;
		}
	}
	
	public virtual void OnTriggerExit (Collider  collider){
		if( (CollisionMask.value & 1<<collider.gameObject.layer) == 0 ) return;
		
		CanTakeDamage shah = (CanTakeDamage)collider.gameObject.GetComponent( typeof(CanTakeDamage ) );
		if( shah != null) {
			pushNum--;
		}
		
		MovingObject movingObj = (MovingObject)collider.gameObject.GetComponent( typeof(MovingObject ) );
		if( movingObj != null){
			pushNum--;
		}
	}
}
