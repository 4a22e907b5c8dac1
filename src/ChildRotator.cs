/*
 * Sets an assigned child's particle start rotation from a value in degrees.
 */
using UnityEngine;

public class ChildRotator : MonoBehaviour {
	public GameObject childToRotate;

	public int xRotation;

	void Start () {


	}
	

	void Update ()
	{
		
	}

	public void rotateParticle(float degrees){

		ParticleSystem childParticle = childToRotate.GetComponent<ParticleSystem>();

		// A child without a ParticleSystem is left unchanged.
		if (childParticle == null) return;

		// Converted to radians: 90 degrees gives about 1.571.
		childParticle.startRotation =  degrees *  Mathf.PI /180f;
	}

}
