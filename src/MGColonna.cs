/*
 * A column for a mini-game zone. DoMove stores a colour sequence and fires the trigger for one
 * colour, and UpIt raises the column. Each hit tells mgZone whether its colour matches the current
 * rule, and the column lowers once the sequence ends or mgZone answers false.
 */
using UnityEngine;

public class MGColonna : MGHitObject, CanTakeDamage 
{
	CapsuleCollider capCollider;
	UnityEngine.AI.NavMeshObstacle navMesh;
	int upState;

	int[] rulesColor;
	int nowHitNum;

	void Awake()
	{
		capCollider = GetComponent<CapsuleCollider>();
		capCollider.isTrigger = true;
		navMesh = GetComponent<UnityEngine.AI.NavMeshObstacle>();
		navMesh.enabled = false;
	}
	
	void LateUpdate()
	{
		anima.SetInteger("stateUP", upState);
	}

	public void UpIt()
	{
		upState = 1;
		nowHitNum = 0;

		capCollider.isTrigger = false;
		navMesh.enabled = true;
	}

	public override bool TakeDamage (int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost=false) 
	{
		//бесконечные
		if (rulesColor == null) 
		{
			// With no rules, every hit is passed as a non-match and lowers the column at once.
			mgZone.HitFromObject(mgObjectNum, false);
			nowHitNum++;

			upState = -1;

			capCollider.isTrigger = true;
			navMesh.enabled = false;

			return true;
		}

		// Once every rule is used, further hits are refused with false.
		if (nowHitNum == rulesColor.Length) {
			return false;
		}

		// The single & still calls HitFromObject on the last rule. With three colours, hits 0 and
		// 1 keep the column up when mgZone returns true, and hit 2 always lowers it.
		if (mgZone.HitFromObject(mgObjectNum, rulesColor[nowHitNum] == someIntColor, nowHitNum == rulesColor.Length-1) 
			& nowHitNum < rulesColor.Length-1) 
		{
			nowHitNum++;
			return true;
		}
		else 
		{
			nowHitNum++;

			upState = -1;

			capCollider.isTrigger = true;
			navMesh.enabled = false;

			return true;
		}
	}

	public override bool TakeDamageBg (int damage, float attackNum, bool ifShowNumber = false) 
	{
		return false;
	}

	public void DoMove (int[] colors, int colorIndex) 
	{
		rulesColor = colors;
		// colorIndex must index colors; the trigger name is that colour number as text.
		anima.SetTrigger(colors[colorIndex].ToString());
	}

	public void ResetAllStates () 
	{
		
	}
}
