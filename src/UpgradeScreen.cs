/*
 * Upgrade page where holding X spends money on experience for the attack whose button is selected.
 * SendCommand sets the held flag from Xpressed and Xreleased. Each frame, Update refreshes the
 * money text and eases bar 1 toward its target, and while X is held it picks the upgrade method by
 * the selected button's name and then saves the between-scene data. Each upgrade method runs
 * SmallUpgrade's timer and, when the timer fires, refreshes that attack's level image and sets its
 * bar directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UpgradeScreen : UpgradeScrBase 
{
	public Transform Energy_gg;

	public Text energyText;

	[Space(10)]
	public Transform Energy_Attack1;
	public But_imgChanger energy_Attack1_Img;
	public Button Energy_Attack1_but;


	[Space(10)]
	public Transform Energy_Attack2;

	public But_imgChanger energy_Attack2_Img;
	public Button Energy_Attack2_but;

	[Space(10)]
	public Transform Energy_Attack3;

	public But_imgChanger energy_Attack3_Img;
	public Button Energy_Attack3_but;


	PlayerCotroller _character;
	bool ifUpgrading;

	bool ifPressed_A = false;
	/// <summary>
	/// This is the countdown to the next held-X tick, and smallUpgradeTime is the interval it is
	/// reset to.
	/// </summary>
	float smallUpgradeTimer = .1f;
	float smallUpgradeTime = .1f; 

	// Use this for initialization
	void Start () 
	{  
		_character = GameManager.Instance.Player;

		CalcAllEnergy(GameManager.Instance.levelOf_Attack1, GameManager.Instance.prices_attack1, 
			          GameManager.Instance.expa_Attack1, energy_Attack1_Img, Energy_Attack1);

		UpdateEnergyAttNoLerp(GameManager.Instance.levelOf_Attack1, GameManager.Instance.prices_attack1, GameManager.Instance.expa_Attack1, energy_Attack1_Img, Energy_Attack1);
	
				UpdateEnergyNoLerp();
	}

	void UpdateEnergyNoLerp()
	{
		energyText.text = GameManager.Instance.dreamMoney.ToString();
	}


	void Update () 
	{
		energyText.text = GameManager.Instance.dreamMoney.ToString();

		UpdateEnergyAttLerp(GameManager.Instance.levelOf_Attack1, GameManager.Instance.prices_attack1, 
		                    GameManager.Instance.expa_Attack1, energy_Attack1_Img, Energy_Attack1);

		// With nothing selected there is no button name to choose an upgrade by, so the frame
		// stops here after the money text and bar 1 are updated.
		if(GUIManager.Instance.eventSystem.currentSelectedGameObject == null)
			return;
		string selectedName = GUIManager.Instance.eventSystem.currentSelectedGameObject.name;

		//upgrading attacks
		if(ifUpgrading)
		{
			// Each tick costs 2, so below 2 the hold ends, and X must be pressed again before
			// upgrading resumes.
			if(GameManager.Instance.dreamMoney < 2)
			{		
				ifUpgrading = false;
				return;
			}

			print(selectedName);

			// A name that matches none of the three cases spends nothing.
			switch(selectedName)
			{
			case "But_Upgrade_att1":
					UpgradeAtack1();
			break;
			case "But_Upgrade_att2":
					UpgradeAtack2();
			break;
			case "But_Upgrade_att3":
					UpgradeAtack3();
			break;
			}

			// The save runs on every frame while X is held, including frames where the timer has
			// not fired.
			GameManager.Instance.BetweenSceneData_Save();
		}
		else
		{
			// When X is not held the timer goes back to 0.1 s, so a new hold waits a full interval
			// before its first tick.
			smallUpgradeTimer = .1f;
			smallUpgradeTime = .1f;
		}






	}

	void UpgradeAtack1()
	{
		if(!SmallUpgrade(2))
			return;
		// The fields are read after SmallUpgrade has changed them, so the image and bar show this
		// tick's values.
		CalcAllEnergy(GameManager.Instance.levelOf_Attack1, GameManager.Instance.prices_attack1, 
			          GameManager.Instance.expa_Attack1, energy_Attack1_Img, Energy_Attack1);
		UpdateEnergyAttNoLerp(GameManager.Instance.levelOf_Attack1, GameManager.Instance.prices_attack1, GameManager.Instance.expa_Attack1, energy_Attack1_Img, Energy_Attack1);
	}

	void UpgradeAtack2()
	{
		if(!SmallUpgrade(1))
			return;
		CalcAllEnergy(GameManager.Instance.levelOf_Attack2, GameManager.Instance.prices_attack2, 
			          GameManager.Instance.expa_Attack2, energy_Attack2_Img, Energy_Attack2);
		UpdateEnergyAttNoLerp(GameManager.Instance.levelOf_Attack2, GameManager.Instance.prices_attack2, GameManager.Instance.expa_Attack2, energy_Attack2_Img, Energy_Attack2);
	}

	void UpgradeAtack3()
	{
		if(!SmallUpgrade(0))
			return;
		CalcAllEnergy(GameManager.Instance.levelOf_Attack3, GameManager.Instance.prices_attack3, 
			          GameManager.Instance.expa_Attack3, energy_Attack3_Img, Energy_Attack3);
		UpdateEnergyAttNoLerp(GameManager.Instance.levelOf_Attack3, GameManager.Instance.prices_attack3, GameManager.Instance.expa_Attack3, energy_Attack3_Img, Energy_Attack3);
	}

	// Every smallUpgradeTime seconds of held X turns 2 money into 2 experience of the colour
	// (AddWeaponExpa: 2 is attack 1, 1 attack 2, 0 attack 3). The screen pauses the game, so the
	// timer runs on real time, and the bars are set without the lerp, which stands still at
	// time scale 0.
	bool SmallUpgrade(int someColor)
	{
		// For example, with a 0.1 s interval at 60 fps (about 0.0167 s per frame), a tick fires
		// about every 6th frame. That spends about 20 money per second.
		smallUpgradeTimer -= Time.unscaledDeltaTime;
		if(smallUpgradeTimer > 0)
			return false;
		// The timer is reset to the full interval instead of carrying over the overshoot, so any
		// leftover time is dropped.
		smallUpgradeTimer = smallUpgradeTime;
		GameManager.Instance.SpendMoney(2);
		GameManager.Instance.AddWeaponExpa(someColor, 2);
		return true;
	}


	#region  logic 4 linear

	void CalcAllEnergy(int someLev, int[] somePrices, int someExpa, But_imgChanger someImg,
	                   Transform someLine )
	{
		if(energyText.text != GameManager.Instance.dreamMoney.ToString())
		{
			UpdateEnergyNoLerp();
		}

		// nowImgNum is compared with the level before ChangeImage is called with that level, so
		// the bar is also set directly when they differ.
		if(someImg.nowImgNum != someLev)
		{
			UpdateEnergyAttNoLerp(someLev,somePrices,someExpa,someImg,someLine);
		}
		
		someImg.ChangeImage(someLev);	
	}

	void UpdateEnergyAttNoLerp(int someLev, int[] somePrices, int someExpa, But_imgChanger someImg,
	                     Transform someLine )
	{
		// The last level has no next price, so the bar shows full. For example, with 5 prices,
		// level 4 is the last level.
		if(somePrices.Length == someLev+1)
		{
			someLine.localScale = new Vector3(1,1,1);
			return;
		}
		// Experience restarts at 0 on each level (AddWeaponExpa), so the bar is experience over the
		// next price, as on the HUD. For example, expa 30 with a next price of 60 gives 0.5.
		int nextPrice = somePrices[ someLev + 1 ];

		someLine.localScale = new Vector3((float)someExpa / nextPrice ,1,1);
	}

	void UpdateEnergyAttLerp(int someLev, int[] somePrices, int someExpa, But_imgChanger someImg,
	                         Transform someLine )  
	{

		if(somePrices.Length == someLev+1)
		{
			someLine.localScale = new Vector3(1,1,1);
			return;
		}
			int nextPrice = somePrices[ someLev + 1 ];

			// At 60 fps, t is about 0.1, so each frame closes about 10% of the remaining gap to
			// the target width.
			someLine.localScale = new Vector3(Mathf.Lerp(someLine.localScale.x, 
			                                             (float)someExpa / nextPrice , 
			                                             Time.deltaTime*6),1,1);

	}

	#endregion




	public override void SendCommand(string someStr)
	{
		// Only these two commands change anything on this page, and any other command is ignored.
		if(someStr == "Xpressed")
		{
			ifUpgrading = true;
		}
		else
		if(someStr == "Xreleased")
		{
			ifUpgrading = false;
		}
	}



}
