/*
 * Restart menu that holds back its two buttons for two seconds, then offers restart or exit
 * through the GameManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RestartScreen : MonoBehaviour 
{

	public GameObject FirstBut;
	public GameObject but1;
	public GameObject but2;

	public void Start()
	{
		// Moving the buttons 5000 units down puts them out of view, and ShowButtons moves them
		// back by the same amount.
		but1.transform.localPosition += Vector3.down * 5000;
		but2.transform.localPosition += Vector3.down * 5000;

		StartCoroutine(ShowButtons());
	}

	IEnumerator ShowButtons()
	{
		yield return new WaitForSeconds(2f);
		but1.transform.localPosition -= Vector3.down * 5000;
		but2.transform.localPosition -= Vector3.down * 5000;
	}

	public void Restart()
	{
		GameManager.Instance.RestartGame();
	}
	
	public void Exit()
	{
		GameManager.Instance.ExitToMenu();
	}

}
