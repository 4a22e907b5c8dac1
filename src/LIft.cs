/*
 * Moves a two-floor lift when the "LiftButton" event fires. A trip plays particles, shows the
 * direction button and hides both doors. After three seconds it flips nowFloorNum between 1 and 0,
 * opens the door at the arrival floor and shows the empty button again.
 */
using UnityEngine;
using System.Collections;

public class LIft : MonoBehaviour
{
	/// <summary>
	/// Only 1 and 0 are used; a press on floor 1 goes to 0 and the bottom door.
	/// </summary>
	public int nowFloorNum = 1;
	public ParticleSystem Particles;
	public GameObject ButEmpty;
	public GameObject ButUp;
	public GameObject ButDown;
	public GameObject doorUp;
	public GameObject doorBottom;

	void Awake()
	{
		Particles.Pause();
		EventManager.StartListening("LiftButton", LiftButton);
	}

	void OnEnable()
	{
		Particles.Pause();
		showEmptyBut();
	}

	void LiftButton()
	{
		StartLift();
	}

	void StartLift()
	{
		// The empty button shows only while the lift stands; a press during a trip is ignored.
		if (!ButEmpty.activeSelf) return;
		Particles.Play();
		if (nowFloorNum == 1)
		{
			ButUp.SetActive(false);
			ButDown.SetActive(true);
			ButEmpty.SetActive(false);
		}
		else
		{
			ButUp.SetActive(true);
			ButDown.SetActive(false);
			ButEmpty.SetActive(false);
		}
		doorUp.SetActive(false);
		doorBottom.SetActive(false);		
		StartCoroutine(WaitSome());
	}

	IEnumerator WaitSome()
	{
		yield return new WaitForSeconds(3);
		Particles.Pause();
		if (nowFloorNum == 1)
		{
			nowFloorNum = 0;
			doorBottom.SetActive(true);
			showEmptyBut();
		}
		else
		{
			nowFloorNum = 1;
			doorUp.SetActive(true);
			showEmptyBut();
		}
	}

	void showEmptyBut()
	{
		ButUp.SetActive(false);
		ButDown.SetActive(false);
		ButEmpty.SetActive(true);
	}
}
