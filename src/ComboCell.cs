/*
 * Shows a combo cell as unlocked once the attack levels reach its requirements, swapping its off
 * art for its on art.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboCell : MonoBehaviour 
{
	public GameObject artON;
	public GameObject artOFF;

	public int needRed;
	public int needGreen;
	public int needBlue;

	void Awake()
	{
		artON.SetActive(false);
	}

	public void Activate()
	{
		// Red is checked against attack 3, green against attack 2 and blue against attack 1, and
		// any shortfall leaves the cell off.
		if( GameManager.Instance.levelOf_Attack3 < needRed)
			return;
		
		if(GameManager.Instance.levelOf_Attack2 < needGreen)
			return;
		
		if(GameManager.Instance.levelOf_Attack1 < needBlue)
			return;


		artON.SetActive(true);
		artOFF.SetActive(false);
	}

}
