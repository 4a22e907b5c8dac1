/*
 * Runs a boss made of two chess-style pieces that share one HP pool. StartZone starts the moving
 * pieces and sets how many EndMove calls to await; once they arrive, the turn counter advances and
 * StartNextEnemy waits pauseTime before calling StartZone again. At 500 HP or less one piece is
 * removed, and the other pauses until DeathEnd starts its madness and moves it alone. At zero HP
 * the room is marked clear, so EndMove stops the loop. RestartRoom restores pieces and counters
 * from the copies Awake took.
 */
using UnityEngine;
using System.Collections;										

public class ShahmatRulesBossTura : ShahmatRules 
{
	bool ifOneLeft;
	bool ifPauseBeforeMadness;
	bool ifRoomClear;

	bool ifFirstMove = true;
	public GameObject bigHitEffect;
	int totalEnds = 2;

	int nowTurn;
	public int[] bigHitEffect_turns;
	public int bossHP = 1000;
	int bossHPMax = 1000;
	System.Collections.Generic.List<ShahmatController> allEnemy;
	float basePauseTime;

	public override void Awake()
	{
		bossHPMax = bossHP;
		// The same for the pieces, one of which RemoveEnemy takes out, and the pause DeathEnd
		// lengthens.
		allEnemy = new System.Collections.Generic.List<ShahmatController>(shahmatEnemy);
		basePauseTime = pauseTime;
		CreateEnemyList();
	}

	public override void CreateEnemyList()
	{
		for (int i = 0; i < shahmatEnemy.Count; i++) 
		{
			ShahmatController piece = shahmatEnemy[i];

			piece.SetRulesController(this);
			piece.enemyNumInRules = i;
		}
	}

	public override void StartZone()
	{
		if (ifPauseBeforeMadness) {
			return;
		}
		if (ifOneLeft) 
		{
			totalEnds = 1;
			// With one piece left, each of its EndMove calls starts the next turn on its own.
			shahmatEnemy[0].StartMove();
		}
		else
		{
			// The first turn moves only piece 0, so a single EndMove is awaited.
			if (ifFirstMove) 
			{
				//шоубосс
				GUIManager.Instance.AddBossHpBar(true);

				ifFirstMove = false;
				shahmatEnemy[0].StartMove();
				totalEnds = 1;
			} 
			else 
			{
				shahmatEnemy[0].StartMove();
				shahmatEnemy[1].StartMove();
				// Both pieces move, and both EndMoves are awaited: the last to finish starts
				// the next turn.
				totalEnds = 2;
			}
		}
	}
	
	public override void EndMove()
	{
		if (ifRoomClear) {
			return;
		}
		if (ifOneLeft) 
		{
			StartCoroutine(StartNextEnemy());
		}
		else
		{
			totalEnds--;

			if (totalEnds == 0) 
			{
				nowTurn++;
				// nowTurn wraps at piece 0's waypoint count, so piece 0 must be a
				// ControllerTuraPattern or the cast throws.
				if (nowTurn == ((ControllerTuraPattern)shahmatEnemy[0]).waypoints.Length) {
					nowTurn = 0;
				}
				StartCoroutine(StartNextEnemy());
			}
		}
	}

	public override IEnumerator StartNextEnemy()
	{
		GameManager.Instance.Camera.addShake("StartNextEnemy");
		yield return new WaitForSeconds(pauseTime);
		StartZone();
	}

	public override void RemoveEnemy(int enemyNum)
	{
		// Guarded by ifOneLeft, so only one piece is removed until RestartRoom.
		if (!ifOneLeft) {
			ifOneLeft = true;
			ifPauseBeforeMadness = true;

			// RemoveAt shifts the survivor to index 0, the index that StartZone and DeathEnd use.
			shahmatEnemy.RemoveAt(enemyNum);
			shahmatEnemy[0].PauseBeforeMadness();
		}
	}

	public override void DeathEnd()
	{
		ifPauseBeforeMadness = false;
		shahmatEnemy[0].StartMadness();
		shahmatEnemy[0].StartMove();
		totalEnds = 1;

		pauseTime = 2f;
	}

	public bool GetDamage(int damage, int someBossNum)
	{
		bossHP -= damage;

		//шоубоссХП
		GUIManager.Instance.UpdateBossHpBar(bossHP, bossHPMax);

		// Death is checked before the 500 threshold, so a hit taking HP from 1000 to -50 clears
		// the room and clamps HP to 0 without removing a piece.
		if (bossHP <= 0)
		{
			bossHP = 0;
			GUIManager.Instance.RemoveBossHpBar();
			GetComponent<DreamRoomManager>().ifInfifinyWave = false;
			ifRoomClear = true;

			return true;
		}

		//если хп меньше 500 и прошлый босс живой - кильнуть
		if (bossHP <= 500 & !ifOneLeft) 
		{
			RemoveEnemy(someBossNum);
			return true;
		}

		return false;
	}

	public override void RestartRoom()
	{
		// Copying allEnemy brings back the removed piece, and CreateEnemyList renumbers both
		// pieces.
		shahmatEnemy = new System.Collections.Generic.List<ShahmatController>(allEnemy);
		CreateEnemyList();

		StopAllCoroutines();
		nowEnemy = 0;
		ifOneLeft = false;
		ifFirstMove = true;
		totalEnds = 2;
		nowTurn = 0;
		bossHP = bossHPMax;
		ifPauseBeforeMadness = false;
		ifRoomClear = false;
		pauseTime = basePauseTime;

		GUIManager.Instance.AddBossHpBar(false);
	}
}
