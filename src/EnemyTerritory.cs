/*
 * Passes two inspector distances to the EnemyControllerBase on the same GameObject at Start, which
 * sets it up as a territory enemy.
 */
using UnityEngine;

public class EnemyTerritory : MonoBehaviour 
{
    private EnemyControllerBase enemyController;
    public float distanceBase = 6;
    public float distanceTar = 6;
    void Awake()
    {
        enemyController = GetComponent<EnemyControllerBase>();
    }
	// Use this for initialization
	void Start () 
    {
        enemyController.SetAsTerritoryEnemy(distanceBase, distanceTar);
	}
}
