/*
 * Gives the chess enemies in the children a turn order. Awake collects them and numbers them
 * through CreateEnemyList. StartZone moves the piece at nowEnemy, and EndMove picks another
 * remaining index that starts after pauseTime. RemoveEnemy drops an index and passes the turn on.
 */
using UnityEngine;
using System.Collections;

public class ShahmatRules : MonoBehaviour {
	public System.Collections.Generic.List<ShahmatController> shahmatEnemy;
	public int nowEnemy {get;set;}

	public float pauseTime = 0.5f;
	public System.Collections.ArrayList enemyesNums {get;set;}

	public virtual void Awake(){
		foreach (ShahmatController item in gameObject.GetComponentsInChildren<ShahmatController>())
		{
			shahmatEnemy.Add(item);
		}
		CreateEnemyList();
	}

	public virtual void CreateEnemyList(){
		enemyesNums = new ArrayList();
		for (int i = 0; i < shahmatEnemy.Count; i++)
		{
			ShahmatController item = shahmatEnemy[i];
			item.SetRulesController(this);
			item.enemyNumInRules = i;
			enemyesNums.Add(i);
		}
	}

	public virtual void StartZone(){
		shahmatEnemy[nowEnemy].StartMove();	
	}

	/// <summary>
	/// When the random slot holds the current piece, the next slot is taken, wrapping to 0.
	/// Example: with [0,2,3], nowEnemy 2 and slot 1, slot 2 is used and 3 is returned.
	/// </summary>
	private int GetRandomEnemy()
	{
		if (enemyesNums.Count==1) {
			return ((int)enemyesNums[0]);
		}
		int slot = Random.Range(0, enemyesNums.Count);
		int enemyNum = (int)enemyesNums[slot];
		if (nowEnemy == enemyNum)
		{
			slot++;
			if (slot==enemyesNums.Count) {
				slot = 0;
			}
			enemyNum = (int)enemyesNums[slot];
		}
		return enemyNum;
	}

	public virtual void EndMove(){
		if (enemyesNums.Count==0) {
			return;
		}
		nowEnemy = GetRandomEnemy();
		StartCoroutine(StartNextEnemy());
	}

	public virtual IEnumerator StartNextEnemy(){
		yield return new WaitForSeconds(pauseTime);
		StartZone();
	}

	public virtual void RemoveEnemy (int enemyNum){
		enemyesNums.Remove(enemyNum);
		EndMove();
	}
		
	public virtual void DeathEnd(){
	}

	/// <summary>
	/// Rebuilds the full index list so that removed pieces take turns again, beginning with piece
	/// 0.
	/// </summary>
	public virtual void RestartRoom(){
		CreateEnemyList();
		nowEnemy = 0;
	}


}
