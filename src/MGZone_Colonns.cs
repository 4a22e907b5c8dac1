/*
 * Runs a memory puzzle in which the zone shows a sequence of column moves and the player must hit
 * the columns back in the same order. Update plays the sequence one move per oneMoveTime, StopGame
 * then unlocks the columns, and hits arrive through HitFromObject. A fully correct round schedules
 * a round one step longer, and the round after the one that uses every column finishes the game. A
 * mistake freezes the puzzle and starts a battle, after which DoSomeAfterBattle reboots it with a
 * fresh sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;


public class MGZone_Colonns : MGZoneBase
{
	public bool ifAbbys;
	public GameObject Key;
	public MGColonna[] colonns;
	//генерим правила для этой игры. 
	private int[] rules;
	/// <summary>
	/// One row per step, holding one colour index, or two when ifTwoColors is set; 0, 1 and 2 stand
	/// for the red, green and blue flags.
	/// </summary>
	private int[][] rulesColors;
	/// <summary>
	/// Length of the current round; it starts at startSteps and grows by one each round.
	/// </summary>
	private int startStepsGame;
	public int nowStep;
	/// <summary>
	/// Which colour of rulesColors[nowStep] is shown next, so a two-colour step takes two ticks.
	/// </summary>
	private int nowPodStep;
	private float oneMoveTimer;
	public float oneMoveTime = 1;
	private bool ifDoMove;
	private bool ifPlayerMove;
	public GameObject mgBattle;
	public GameObject butUp;
	public GameObject butDown;
	/// <summary>
	/// Pool of column indices 0..n-1 that GenerateRules shuffles and samples from.
	/// </summary>
	private ArrayList rulesBase = new ArrayList();
	public bool ifTwoColors;
	public int startSteps = 3;
	public bool ifUseRed = true;
	public bool ifUseGreen = true;
	public bool ifUseBlue = true;


	public MGZone_Colonns()
	{
	}

	// Start is called before the first frame update
	public override void Start()
	{
		base.Start();
		ShowButton(isCanUse);

		//количество доступных правил. 
		totalSteps = colonns.Length;
		foreach (MGColonna colonna in colonns)
		{
			colonna.mgZone = this;
			colonna.ifUsable = false;
		}

		for (int i=0; i<totalSteps; i++)
		{
			MGColonna thisColonna = colonns[i];
			thisColonna.mgObjectNum = i;
			rulesBase.Add(i);
		}
	}


	private void ShowButton(bool ifShowUp)
	{
		butUp.SetActive(ifShowUp);
		butDown.SetActive(!ifShowUp);
	}


	public override void StartGame()
	{
		isCanUse = false;
		ShowButton(isCanUse);
		RemoveInteractiveObject();
		startStepsGame = startSteps;
		nowStep = 0;
		GenerateRules();
		StartColons();

		UpAllColonns();
	}


	/// <summary>
	/// Runs on a wrong hit: columns and zone are locked until RebootGame runs after the battle.
	/// </summary>
	public override void FreezeGame()
	{
		EnableColons(false);
		isCanUse = false;

		RemoveInteractiveObject();
		startStepsGame = startSteps;
		nowStep = 0;
	}


	public override void RebootGame()
	{
		EnableColons(false);
		isCanUse = true;
		ifGameFinished = false;

		RemoveInteractiveObject();

		startStepsGame = startSteps;
		nowStep = 0;

		GenerateRules();

		ShowButton(isCanUse);
	}


	public override void RestartGame()
	{
		EnableColons(false);
		isCanUse = false;

		RemoveInteractiveObject();
		startStepsGame = startSteps;
		nowStep = 0;
		GenerateRules();
		StartColons();

		UpAllColonns();
	}


	private void UpAllColonns()
	{
		for (int i=0; i<colonns.Length; i++)
		{
			colonns[i].UpIt();
		}
	}


	public void StopGame()
	{
		nowStep = 0;
		ifDoMove = false;

		//#если надо начинать раунд с первого хода.
		ifPlayerMove = true;
		EnableColons(true);
	}


	public void StartNewRound()
	{
		EnableColons(false);
		isCanUse = false;

		// With startSteps 3 and five columns, rounds have 3, 4 and 5 steps; reaching 6 finishes
		// the game.
		startStepsGame += 1;
		nowStep = 0;
		if (startStepsGame == totalSteps+1)
		{
			FinishGame();

			return;
		}

		GenerateRules();
		UpAllColonns();
		StartColons();
	}


	private void StartColons()
	{
		nowStep = 0;
		// The first move waits one and a half intervals, e.g. 1.5 s for oneMoveTime 1, and later
		// moves one interval.
		oneMoveTimer = oneMoveTime*1.5f;
		ifDoMove = true;
	}


	private void GenerateRules()
	{
		Shuffle(rulesBase);
		// ChooseSet keeps the pool's relative order, so the shuffle before it is what randomises
		// the move order; each round uses distinct columns.
		rules = ChooseSet(startStepsGame);

		rulesColors = new int[startStepsGame][];
		ArrayList allTypes = new ArrayList();

		if (ifUseRed)
		{
			allTypes.Add(0);
		}
		if (ifUseGreen)
		{
			allTypes.Add(1);
		}
		if (ifUseBlue)
		{
			allTypes.Add(2);
		}

		for (int i=0; i<startStepsGame; i++)
		{
			//если только 2 типа игры
			if (ifTwoColors)
			{
				// The two colours are drawn independently and may match; at least one colour flag
				// must be set, or allTypes is empty and indexing it throws.
				rulesColors[i] = new int[] {(int)allTypes[Random.Range(0, allTypes.Count)], (int)allTypes[Random.Range(0, allTypes.Count)]};
			}
			else
			{
				rulesColors[i] = new int[] {(int)allTypes[Random.Range(0, allTypes.Count)]};
			}
		}
	}


    //from   https://stackoverflow.com/questions/48087/select-x-number-of-random-elements-from-an-array
    private int[] ChooseSet(int numRequired)
    {
        // Selection sampling: each remaining item is taken with probability picksLeft/itemsLeft,
        // and once the two are equal the probability is 1, so the result is always filled when
        // numRequired does not exceed the pool size.
        int[] result = new int[numRequired];

        int numLeftToPick = numRequired;
        for (int numLeftToVisit = rulesBase.Count; numLeftToVisit > 0; numLeftToVisit--)
        {
            float probability = numLeftToPick / (float)numLeftToVisit;
            if (Random.value <= probability)
            {
                numLeftToPick--;
                result[numLeftToPick] = (int)rulesBase[numLeftToVisit-1]; 
                if (numLeftToPick == 0)
                {
                    break;
                }
            }
        }

		return result;
    }


	//from   https://wiki.unity3d.com/index.php?title=Techniques_for_Generating_Random_SetList()_Permutations
    void Shuffle(ArrayList deck)
    {
        for (int i = 0; i < deck.Count; i++)
        {
			int temp = (int)deck[i];
            int randomIndex = Random.Range(0, deck.Count);
            deck[i] = deck[randomIndex];
            deck[randomIndex] = temp;
        }
    }


	// Update is called once per frame
	void Update()
	{
		if (ifGameFinished)
		{
			return;
		}

		if (ifDoMove == false)
		{	return;	}
		//если старт. 
		oneMoveTimer -= Time.deltaTime;

		// Each tick shows one colour of the current step; after the step's last colour it moves
		// on, and after the last step it hands control to the player.
		if (oneMoveTimer < 0)
		{
			oneMoveTimer = oneMoveTime;
			colonns[rules[nowStep]].DoMove(rulesColors[nowStep], nowPodStep);

			nowPodStep++;

			if (nowPodStep == rulesColors[nowStep].Length)
			{
				nowStep += 1;
				nowPodStep = 0;

				//отсчитали все правила.
				if (nowStep == startStepsGame)
				{	StopGame();	}
			}
		}
	}


	public override void DoIt()
	{
		StartGame();
	}

	//запрос от кнопки, если коррвктная, то
	public override bool HitFromObject(int objectNum, bool ifRightColor, bool ifLastColor=true)
	{
		if (ifGameFinished)
		{
			return (false);
		}

		//если все ходы были сделаны
		if (nowStep == rules.Length)
		{
			return (false);
		}

		// A hit must match the current step's column and colour; anything else counts as a
		// mistake.
		if ((rules[nowStep] == objectNum) && (ifRightColor))
		{
			// With ifLastColor false, a correct hit returns true without advancing.
			if (ifLastColor)
			{	
				nowStep += 1;
				//если закончили раунд. press
				if (nowStep == rules.Length)
				{
					// nowStep now equals rules.Length, so further hits return false until
					// StartNewRound resets it.
					StartCoroutine(StartNewRoundTimer());
				}
			}
			return (true);
		}
		else
		{
			FreezeGame();

			//Использ. для разных дней сной.
			if (ifAbbys)
			{	AddAbbysBattle();	}
			else
			{	AddBattle();	}
		}

		return (false);
	}


	private IEnumerator StartNewRoundTimer()
	{
		yield return new WaitForSeconds(0.5f);
		StartNewRound();
	}


	private void AddAbbysBattle()
	{
		AbbysManager.Instance.StartBattleInPuzzle(this);		
	}


	private void AddBattle()
	{
		GameObject thisMGBattle = Instantiate(mgBattle, transform.position, new Quaternion(0, 0, 0, 0));
		thisMGBattle.GetComponent<DreamRoomManager>().AfterRoomAction = this;
		thisMGBattle.transform.SetParent(transform.parent);
	}


	public override void FinishGame()
	{
		RemoveInteractiveObject();
		// From here on Update, HitFromObject and OnTriggerEnter all return early.
		ifGameFinished = true;

		if(Key != null)
		{
			Instantiate(Key, transform.position, new Quaternion(0, 0, 0, 0));
		}


		if (doorToOpen != null)
        {
            doorToOpen.SendMessage("openDoorFromPuzzle", true);
        }
	}


	public override void DoSomeAfterBattle()
	{
		RebootGame();
	}


	private void EnableColons(bool ifUsable)
	{
		foreach (MGColonna thisColonna in colonns)
		{	thisColonna.ifUsable = ifUsable;	}
	}


	public override void OnTriggerEnter(Collider collider)
	{
		if (ifGameFinished)
		{
			return;
		}

		if (isCanUse == false)
		{	return;	}

		// Layer mask test: a collider on layer 8 needs bit 256 set; the shift binds tighter than
		// &.
		if ((CollisionMask.value & 1 << collider.gameObject.layer) == 0)
		{	return;	}

		DoIt();
	}


	public override void OnTriggerExit(Collider collider)
	{
	}


	public override void RemoveInteractiveObject()
	{
	}
}
