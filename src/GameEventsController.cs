/*
 * At Start, handlers are hooked to named EventManager events; on AddFinalScreen, the handler
 * unsubscribes itself and then has GUIManager add the final screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEventsController : MonoBehaviour {
	GameObject[] Dialogs;
	// Use this for initialization
	void Start () {
		
		EventManager.StartListening("LiftButton", LiftButton);
		EventManager.StartListening("AddFinalScreen", TheEndOfDemo);
	}
	
	private void LiftButton()
	{
		
	}
	
	private void WorkGuyDay1()
	{
		
	}
	
	private void PhoneCallGuyDay1()
	{
		
	}
	
	private void TheEndOfDemo()
	{
		

		EventManager.StopListening("AddFinalScreen", TheEndOfDemo);
		GUIManager.Instance.AddFinalScreen();
	}
	
	
	
}
