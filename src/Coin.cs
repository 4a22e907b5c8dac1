/*
 * A pickup that pops out and then homes in on the player. Update runs a timer sequence: a 0.1 s
 * hold with velocity zeroed, a random horizontal impulse, then at least 0.2 s until the body slows
 * below speed 1. After that the coin moves toward the player each frame and calls PickUp within
 * 0.4 units on the horizontal plane. Static coins skip the sequence and can be picked up at once.
 * PickUp adds cost to money, and SetCost changes cost.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Rigidbody))] 

public class Coin : MonoBehaviour {

	public LayerMask CollisionMask;
	
	public float	speed = 0.05f;
	
	public GameObject		pickEffect;
	
	public bool	ifStatic;
	
	private bool	ifPhisDisabled;
	
	public int		cost = 1;
	
	private bool	ifCanPickUp;
	
	public Animator	anima;
	
	public Rigidbody		rigidBody;
	public SphereCollider		someCollider;	
	
	private float	smallTimer;
	
	private bool	ifStay = true;
	
	private bool	ifWaitForImpulse;
	private bool	ifWaitForPickUp;
	/*start from MonoBehaviour*/
	public void Awake(){
		// Turns off physics contacts between this object's layer and layer 8 for every object on
		// those layers, not just this coin.
		Physics.IgnoreLayerCollision(gameObject.layer, 8 );
	}
	
	public void Start(){
		if( ifStatic ){
			anima.enabled = false;
			ifCanPickUp = true;
			return;
		}
		
		ifWaitForImpulse = true;		
		smallTimer = 0;
		
	}
	
	IEnumerator WaitForImpulse(){
		yield return new WaitForSeconds( 0.1f );
		ifStay = false;
		rigidBody.AddForce( new Vector3( Random.Range(-8.0f, 8.0f), 0, (float)Random.Range(-8, 8) ), ForceMode.Impulse);
		print("WaitForImpulse");
		
		StartCoroutine ( WaitForPickUp() );
	}

	IEnumerator WaitForPickUp(){
		while( smallTimer < 0.2f ){
			smallTimer += Time.deltaTime;
			yield return 0;
		}
			
		while( rigidBody.velocity.magnitude > 1 ){
			yield return 0;
		}
			
		print("WaitForPickUp");
		speed = Random.Range(0.04f, 0.07f);
		ifCanPickUp = true;
	}
	
	private void Update(){	
		
		if( ifWaitForImpulse ){
			smallTimer += Time.deltaTime;
			if( smallTimer > 0.1f ){
				ifStay = false;
				rigidBody.AddForce( new Vector3( Random.Range(-8.0f, 8.0f), 0, (float)Random.Range(-8, 8) ), ForceMode.Impulse);
				ifWaitForImpulse = false;
				ifWaitForPickUp = true;
				smallTimer = 0;
			}
		}
		
		if( ifWaitForPickUp ){
			smallTimer += Time.deltaTime;
			if( smallTimer > 0.2f ){
				// If the body is still moving, the check repeats each frame while smallTimer keeps
				// growing.
				if( rigidBody.velocity.magnitude < 1 ){
					ifWaitForPickUp = false;
					speed = Random.Range(0.04f, 0.07f);
					ifCanPickUp = true;
					smallTimer = 0;
				}
			}			
		}
		
		// Until the impulse fires, velocity is zeroed every frame so the coin stays where it
		// spawned.
		if(ifStay){
			rigidBody.velocity = Vector3.zero;
		}	
		
		
		
		if( !ifCanPickUp ) return;
		
		Vector3 heading = GameManager.Instance.Player.transform.position - transform.position;
		heading.y = 0;
		float distance = heading.magnitude;
			
		if( distance < 0.4f ){			
			PickUp();
		}else{
			GotoPlayer( heading, distance );
		}		
	}
	
	private void GotoPlayer( Vector3 someVec, float someMagn ){
		if( !ifPhisDisabled && !ifStatic ){
			// On the first homing frame, the body becomes kinematic and the collider a trigger, so
			// physics no longer pushes the coin. Static coins keep their settings.
			rigidBody.isKinematic = true;
			someCollider.isTrigger = true;
			ifPhisDisabled = true;
		}
		
		// coeff scales the step by frame time relative to a fixed frame length, and speed then
		// grows 5% per frame up to 5. For example, 0.05 becomes 0.0525 on the next frame.
		float	coeff = Time.deltaTime / 0.01656635f;	
		
		transform.position += someVec.normalized * speed * coeff;
		
		speed *=  1.05f;		
		speed = Mathf.Clamp( speed, 0, 5f);
	}
	
	public virtual void PickUp(){
		GameManager.Instance.AddMoney( cost );
		Destroy( gameObject );
	}
	
	private void OnCollisionEnter( Collision coll){
		if( ( CollisionMask.value & 1<<coll.gameObject.layer)==0 ) return;
		
		// After first contact with a masked layer, that collider and the coin no longer collide.
		Physics.IgnoreCollision( coll.gameObject.GetComponent<Collider>(), someCollider );
	}
	
	/*-----------end from MonoBehaviour-----------*/

	public void SetCost( int someInt ){
		cost = someInt;
	}
	
	
}
