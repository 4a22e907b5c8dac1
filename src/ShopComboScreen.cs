/*
 * Shows the three attack levels as text, lets each combo cell unlock itself against them, and
 * scales each colour's energy bar by its progress toward the next level. Blue is attack 1, green
 * is attack 2 and red is attack 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopComboScreen : UpgradeScrBase 
{
	
	public ComboCell[] Cells;

	
	public Text lvlText_r;
	public Text lvlText_g;
	public Text lvlText_b;

	public Transform EnergyArt_b;
	public Transform EnergyArt_g;
	public Transform EnergyArt_r;

	void Start()
	{
		lvlText_r.text = GameManager.Instance.levelOf_Attack3.ToString();
		lvlText_g.text = GameManager.Instance.levelOf_Attack2.ToString();
		lvlText_b.text = GameManager.Instance.levelOf_Attack1.ToString();

		foreach(ComboCell cell in Cells)
		{
			cell.Activate();
		}

		UpdateEnergyAttNoLerp(GameManager.Instance.levelOf_Attack1, GameManager.Instance.prices_attack1, GameManager.Instance.expa_Attack1, EnergyArt_b);
		UpdateEnergyAttNoLerp(GameManager.Instance.levelOf_Attack2, GameManager.Instance.prices_attack2, GameManager.Instance.expa_Attack2, EnergyArt_g);
		UpdateEnergyAttNoLerp(GameManager.Instance.levelOf_Attack3, GameManager.Instance.prices_attack3, GameManager.Instance.expa_Attack3, EnergyArt_r);

	}


		void UpdateEnergyAttNoLerp(int someLev, int[] somePrices, int someExpa, Transform someLine)
	{
		// At the last level there is no next price, so the bar is full. For example, with 4
		// prices, level 3 gives a scale of 1.
		if(somePrices.Length == someLev+1)
		{
			someLine.localScale = new Vector3(1,1,1);
			return;
		}

		int nextPrice = somePrices[ someLev + 1 ];

		// The cast to float keeps the fraction, so expa 30 with a next price of 60 gives 0.5
		// instead of 0.
		someLine.localScale = new Vector3((float)someExpa / nextPrice,1,1);
	}
}
