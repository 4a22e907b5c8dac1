/*
 * Holds the pages of the upgrade and inventory menu, shows one at a time and gives focus to that
 * page's first button. Bumper commands step through the pages with wraparound, and every other
 * command goes to the page shown.
 */
using UnityEngine;
using UnityEngine.UI;


public class UpgInvParentScreen : MonoBehaviour 
{

	public GameObject FirstBut;

	int nowPage;
	public GameObject[] pages;

	UpgradeScrBase nowScreen;

	// Use this for initialization
	void Start () {
		HideAnotherPages();
	}

	public void SwitchPages(int someInt)
	{
		nowPage += someInt;
		// Steps are only +1 or -1, so only the two ends need wrapping: going past the last page
		// returns to 0, and going below 0 goes to the last page.
		if(nowPage == pages.Length)
			nowPage = 0;

		if(nowPage == -1)
			nowPage = pages.Length - 1;

		HideAnotherPages();

		GameManager.Instance.Camera.StartLongGlitch(0.5f);
	}

	void HideAnotherPages()
	{
		for (int i = 0; i < pages.Length; i++) 
		{
			pages[i].SetActive(false);
		}

		pages[nowPage].SetActive(true);

		
		// Each page needs an UpgradeScrBase component, since its FirstBut is read at once.
		nowScreen = pages[nowPage].GetComponent<UpgradeScrBase>();

		GUIManager.Instance.eventSystem.SetSelectedGameObject(nowScreen.FirstBut);

	}

	public void SendCommand(string someStr)
	{
		if(someStr == "RightBumper")
		{
			SwitchPages(1);
		}
		else
		if(someStr == "LeftBumper")
		{
			SwitchPages(-1);
		}
		else
		if(someStr == "ShowNewItem")
		{
			SwitchPages(1);

			nowScreen.SendCommand(someStr);

			GUIManager.Instance.eventSystem.SetSelectedGameObject(nowScreen.FirstBut);
		}
		else
		{
			// Other commands (X pressed and released) go to the page shown.
			nowScreen.SendCommand(someStr);
		}
	}

	}
