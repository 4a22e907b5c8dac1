/*
 * Main menu controller. Start plays menu music, syncs the volume bars and destroys any
 * BetweenSceneData and Dialogue System controller objects still in the scene. Volume buttons move
 * music or effects volume in steps of 0.1, clamped to 0 to 1, and redraw the bars. The volume
 * screen and the main screen swap places, with focus moved to each screen's first button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MainMenu : MonoBehaviour
{
    public GameObject ChangeVolumeScreen, ChangeVolumeScreenFirstBut, volumeMusLine, volumeSfxLine;
    public GameObject MainScreen, MainScreenFirstBut;
    public EventSystem eventSystem;

	void Awake()
	{
        // Only the main screen is shown when the menu opens.
        ChangeVolumeScreen.SetActive(false);
	}

    void Update()
    {
        // A key or button pressed loads Level1 once; a click or a submit is left to the menu buttons.
        if (Input.anyKeyDown && !Input.GetKeyDown("mouse 0") && !Input.GetButtonDown("Submit"))
        {
            StartGame();
        }
    }

    void Start()
    {
        SoundManager.Instance.PlayBackgroundMusic(SoundManager.Instance.mus_menu, false);
        RefreshVolumeLines();

        // Destroyed so that objects carried over from an earlier game session do not reach Level1.
        var oldObjs = FindObjectsOfType<BetweenSceneData>();
        foreach(var thing in oldObjs){
            Destroy(thing.gameObject);
        }

        PixelCrushers.DialogueSystem.DialogueSystemController[] controllers = FindObjectsOfType<PixelCrushers.DialogueSystem.DialogueSystemController>();
        foreach(var thing in controllers){
            Destroy(thing.gameObject);
        }
    }

    public void StartGame()
    {
        SceneManager.LoadScene("Level1");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// some is a step count. For example, 0.95 plus one step is 1.05, which is clamped to 1.
    /// </summary>
    public void ChangeVolumeMus(int some)
    {
        float nowVolume = SoundManager.Instance.MusicVolume;
        nowVolume += some * 0.1f;
        nowVolume = Mathf.Clamp(nowVolume, 0, 1);
        SoundManager.Instance.ChangeMusVolume(nowVolume);
        RefreshVolumeLines();
    }
    public void ChangeVolumeSfx(int some)
    {
        float nowVolume = SoundManager.Instance.SfxVolume;
        nowVolume += some * 0.1f;
        nowVolume = Mathf.Clamp(nowVolume, 0, 1);
        SoundManager.Instance.ChangeSfxVolume(nowVolume);
        RefreshVolumeLines();
    }

    public void RefreshVolumeLines()
    {
		// The bar's x scale is the volume itself, so a volume of 0.5 draws a half-length bar.
		volumeMusLine.transform.localScale = new Vector3(SoundManager.Instance.MusicVolume, 1, 1);
        volumeSfxLine.transform.localScale = new Vector3(SoundManager.Instance.SfxVolume, 1, 1);
    }

	public void ChangeVolumeBack()
	{
        ChangeVolumeScreen.SetActive(false);
        MainScreen.SetActive(true);
        eventSystem.SetSelectedGameObject(MainScreenFirstBut);
	}

	public void ChangeVolumeOpen()
	{
        ChangeVolumeScreen.SetActive(true);
        MainScreen.SetActive(false);
        // Moves focus to the volume screen's first button so keyboard or gamepad navigation
        // continues there.
        eventSystem.SetSelectedGameObject(ChangeVolumeScreenFirstBut);
	}
}
