/*
 * The first time a collider on a CollisionMask layer enters this trigger, the script waits three
 * seconds and then starts mindTrigger's conversation.
 */
using UnityEngine;
using System.Collections;
using PixelCrushers.DialogueSystem;

public class MRT_start : MonoBehaviour
{

	public LayerMask CollisionMask;
	private bool ifUsed = false;
	public ConversationTrigger mindTrigger;
	public GameObject StanObj;

	// Use this for initialization
	void Start ()
	{
	
	}

	public void  OnTriggerEnter (Collider collider)
	{
		// Shifting 1 by the layer index picks that layer's bit, so layer 8 tests mask bit 256.
		if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0 || ifUsed) {
			return;
		}
		ifUsed = true; 	
		StartCoroutine (StartDialoge ());
	}

	private IEnumerator StartDialoge ()
	{
		yield return new WaitForSeconds (3);
		mindTrigger.OnUse ();

	}
}
