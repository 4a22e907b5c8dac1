/*
 * Declares the player's input actions as one InControl action set: the constructor creates each
 * button-style action by name. It then joins two groups of four direction actions into two-axis
 * actions, one for movement and one for the mouse-walk group. No bindings are added here, so keys
 * must be attached to these instances afterwards.
 */
using InControl;
using UnityEngine;

namespace BindingsExample
{
	// This PlayerActionSet will contain all of our player's actions.
	// It also contains a TwoAxisPlayerAction, which allows us to bind
	// all four directions to a single action.
	public class PlayerActions : PlayerActionSet
	{
		public PlayerAction butX;
		public PlayerAction butY;
		public PlayerAction butB;
		public PlayerAction butA;
		public PlayerAction Pause;
		public PlayerAction Menu;
		
		public PlayerAction Left;
		public PlayerAction Right;
		public PlayerAction Up;
		public PlayerAction Down;
		public PlayerTwoAxisAction Move;

		public PlayerTwoAxisAction mouseWalk;
		public PlayerAction LeftMW;
		public PlayerAction RightMW;
		public PlayerAction UpMW;
		public PlayerAction DownMW;
		public PlayerAction LeftBumper;
		public PlayerAction RightBumper;
		
		public PlayerAction FlyMode_O;
		public PlayerAction ManyExpa_P;
		public PlayerAction GodMode_G;
		public PlayerAction butZoomZ;
		public PlayerAction butZoomX;
		public PlayerAction butZoomC;
		public PlayerAction Kick;
		public PlayerAction FullRestart;

		public PlayerActions()
		{
			// Each name identifies its action within the set, such as when bindings are saved or
			// loaded, so the names should stay distinct.
			butX = CreatePlayerAction("butX");
			butY = CreatePlayerAction("butY");
			butB = CreatePlayerAction("butB");
			butA = CreatePlayerAction("butA");
			Pause = CreatePlayerAction("Pause");
			Menu = CreatePlayerAction("Menu");
			Left = CreatePlayerAction("Move Left");
			Right = CreatePlayerAction("Move Right");
			Up = CreatePlayerAction("Move Up");
			Down = CreatePlayerAction("Move Down");
			// The two-axis action takes negative X, positive X, negative Y, positive Y in that
			// order, which is why Down comes before Up; its four parts must already exist.
			Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);

			LeftMW = CreatePlayerAction("LeftMW");
			RightMW = CreatePlayerAction("RightMW");
			UpMW = CreatePlayerAction("UpMW");
			DownMW = CreatePlayerAction("DownMW");
			LeftBumper = CreatePlayerAction("LeftBumper");
			RightBumper = CreatePlayerAction("RightBumper");

			FlyMode_O = CreatePlayerAction("FlyMode_O");
			ManyExpa_P = CreatePlayerAction("ManyExpa_P");
			GodMode_G = CreatePlayerAction("GodMode_G");
			butZoomZ = CreatePlayerAction("butZoomZ");
			butZoomX = CreatePlayerAction("butZoomX");
			butZoomC = CreatePlayerAction("butZoomC");
			Kick = CreatePlayerAction("Kick");
			FullRestart = CreatePlayerAction("FullRestart");

			// Built after its four direction actions exist, with the same argument order as Move.
			mouseWalk = CreateTwoAxisPlayerAction(LeftMW, RightMW, DownMW, UpMW);
		}
	}
}
