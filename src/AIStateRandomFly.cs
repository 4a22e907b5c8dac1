/*
 * Brings the AI state flags for the random flyer to fixed values: no melee, shock, damage,
 * dialogue or dash in progress, and every movement ability enabled. Initialize also clears the
 * death flag, sets the circling side to 1 and sets the status string. ToDefaultStates first runs
 * the base Initialize and then re-applies most of the same flags. ToDefaultStates leaves isDead,
 * GoAroundSide and AIStatus unchanged, so a dead flyer stays dead after a reset.
 */
using UnityEngine;

public class AIStateRandomFly : AIState
{	
	public override void Initialize()
	{
		ifImmortal = false; //состояние неуязвимости
		
		//ниже состояния, которые определяют что может гг
		MeleeAttacking = false; 
		ComboNum = 0;
		
		CanMelee = true; //может атаковать
		CanMoveFreely = true; //ст/двиг
       	CanDash = true; //рывок
		CanGoBackSmall = true; //откат у стены
		CanGoBackBig = true; //откат атакой
		CanJumpFront = true; //подакт атакой
		
		IsShocked = false; //"комбо" в атаке, ему надо выйти
		IsGettingDemage = false; //присев, комбо не продолжается
		IsInAttackArea = false; //на дедзоне и не атакует, 
		IsPreparingToAttack = false; //перед атакой не двигается и комбо не продолжается
		IsWaitingToStart = false; //первый спавн. все стоят
		InDialogueZone = false; //в диалоге
		isDead = false;
		isAfterAttack = false;
		Dashing = false;
		GoAroundSide=1;
		
		AIStatus = "BackFromPlayer";   //кстати не совсем нужнная вещь
	
	}
    
	public override void ToDefaultStates()
	{
		// The base Initialize runs first, so the flags assigned below override whatever the base
		// sets for them.
		base.Initialize ();
		ifImmortal = false; //состояние неуязвимости
		
		//ниже состояния, которые определяют что может гг
		MeleeAttacking = false; 
		ComboNum = 0;
		
		
		
		CanMelee = true; //может атаковать
		CanMoveFreely = true; //ст/двиг
       	CanDash = true; //рывок
		CanGoBackSmall = true; //откат у стены
		CanGoBackBig = true; //откат атакой
		CanJumpFront = true; //подакт атакой
		
		
		IsShocked = false; //"комбо" в атаке, ему надо выйти
		IsGettingDemage = false; //присев, комбо не продолжается
		IsInAttackArea = false; //на дедзоне и не атакует, 
		IsPreparingToAttack = false; //перед атакой не двигается и комбо не продолжается
		IsWaitingToStart = false; //первый спавн. все стоят
		InDialogueZone = false; //в диалоге
		isAfterAttack = false;
		Dashing = false;
	}
	
	
	
}
