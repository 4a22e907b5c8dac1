/*
 * On start it requests a fade from GameManager. Two seconds later it plays a named sound at this
 * object, then switches the listed objects on and off.
 */
using UnityEngine;
using System.Collections;

public class Weapon2GETfadeInOut : MonoBehaviour
{
	
	
	public GameObject[] targetToEnable;
	public GameObject[] targetToDisable;


	void Start ()
	{
		GameManager.Instance.OnlyFadeInOut (1, 2);
		StartCoroutine(PauseAndSound(2));
	}

	private IEnumerator PauseAndSound(float someTime){
		yield return new WaitForSeconds (someTime);
		SoundManager.Instance.PlaySoundByName ("snd_BullGiveRedWeapon",transform.position);
		// Null arrays and null entries are skipped, so either list may be left empty or have gaps.
		if (targetToEnable!=null){
			foreach (GameObject oneObj in targetToEnable) {
				if ( oneObj!=null){
					oneObj.SetActive (true);
				}
			}

		}
		// Enabling runs first, so an object listed in both arrays ends up inactive.
		if (targetToDisable!=null){
			foreach (GameObject oneObj in targetToDisable) {
				if ( oneObj!=null){
					oneObj.SetActive (false);
				}
			}
		}
	}



}
