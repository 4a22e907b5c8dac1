/*
 * Component without behaviour; its Start does nothing.
 */
using UnityEngine;

public class DoorPoint : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
	}
}
