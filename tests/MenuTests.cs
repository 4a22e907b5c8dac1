/*
 * Loads the example's MainMenu and Level1 scenes through UnityHost to check the start from the
 * menu, the volume panel and both quit buttons. The constructor registers the scenes before any
 * load. MenuButton picks the first active Button with the given object name and throws if there is
 * none.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The start, the menu volume and quitting, through the example's scenes.</summary>
public class MenuTests : EngineTest
{
    public MenuTests()
    {
        Scenes.Register();
    }

    static Button MenuButton(string name) => Object.FindObjectsOfType<Button>().First(b => b.name == name);

    [Fact]
    public void MainMenu_any_key_loads_Level1_with_fresh_stats()
    {
        // A run that ended in Level1 left its data behind, as ExitToMenu does.
        UnityHost.LoadScene("Level1");
        UnityHost.Frames(2);
        // Money is set and saved before leaving, so the new run must clear a run's leftovers
        // rather than start from an empty state.
        GameManager.Instance.dreamMoney = 50;
        GameManager.Instance.BetweenSceneData_Save();
        GameManager.Instance.ExitToMenu();
        UnityHost.Frames(2);

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal("mus_menu", SoundManager.Instance.musicSource.clip.name);
        Assert.Empty(Object.FindObjectsOfType<BetweenSceneData>());
        Assert.Empty(Object.FindObjectsOfType<PixelCrushers.DialogueSystem.DialogueSystemController>());

        // Any key, here Space, loads Level1. The run starts with 0 money, one weapon and 100 max
        // HP, not the 50 saved.
        UnityHost.Tap("space");
        UnityHost.Frames(2);

        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(0, GameManager.Instance.dreamMoney);
        Assert.Equal(1, GameManager.Instance.weaponsToUse);
        Assert.Equal(100, GameManager.Instance.Player._HealthPlayer.MaxHealth);
    }

    [Fact]
    public void volume_panel_steps_volumes_within_0_and_1()
    {
        UnityHost.LoadScene("MainMenu");
        UnityHost.Frame();
        var menu = Object.FindObjectOfType<MainMenu>();

        // A click is the clicked button's, and a submit the selected one's: neither starts the game.
        UnityHost.Tap("mouse 0");
        MenuButton("VolumeBut").onClick.Invoke();
        UnityHost.Frames(2);
        Assert.False(menu.MainScreen.activeSelf);
        Assert.True(menu.ChangeVolumeScreen.activeSelf);
        Assert.Equal(menu.ChangeVolumeScreenFirstBut, menu.eventSystem.currentSelectedGameObject);

        // Up leaves music at its top of 1. Each Down takes 0.1, so two give 0.8 in the setting,
        // the source volume and the line's scale.
        MenuButton("MusicUp").onClick.Invoke();
        Assert.Equal(1f, SoundManager.Instance.MusicVolume);
        MenuButton("MusicDown").onClick.Invoke();
        MenuButton("MusicDown").onClick.Invoke();
        Assert.Equal(0.8f, SoundManager.Instance.MusicVolume, 3);
        Assert.Equal(0.8f, SoundManager.Instance.musicSource.volume, 3);
        Assert.Equal(0.8f, menu.volumeMusLine.transform.localScale.x, 3);
        // Twelve Downs go past 0 and stop there.
        for (int i = 0; i < 12; i++) MenuButton("SfxDown").onClick.Invoke();
        Assert.Equal(0f, SoundManager.Instance.SfxVolume);
        Assert.Equal(0f, menu.volumeSfxLine.transform.localScale.x);

        // Submit on the volume panel goes back to the main screen and its first button, and stays
        // in MainMenu.
        UnityHost.Tap("Submit");
        UnityHost.Frames(2);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(menu.MainScreen.activeSelf);
        Assert.Equal(menu.MainScreenFirstBut, menu.eventSystem.currentSelectedGameObject);
    }

    [Fact]
    public void quit_from_the_menu_and_the_final_screen()
    {
        UnityHost.LoadScene("MainMenu");
        UnityHost.Frame();
        MenuButton("QuitBut").onClick.Invoke();
        Assert.True(UnityHost.QuitRequested);

        UnityHost.Reset();
        UnityHost.LogWriter = null;
        Scenes.Register();
        UnityHost.LoadScene("Level1");
        UnityHost.Frame();
        // The final screen's Exit button also requests quit.
        GUIManager.Instance.AddFinalScreen();
        UnityHost.Frame();
        MenuButton("Exit").onClick.Invoke();
        Assert.True(UnityHost.QuitRequested);
    }
}
