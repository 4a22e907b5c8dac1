/*
 * Names the enemy kinds; values run from zero upward in listed order.
 */
using UnityEngine;


public enum EnemyesEnum
{
	melee,
	laser,
	jumpBimb,
	redSlime,
	melee_Ice,
	melee_Pika,
	melee_Slame
}
