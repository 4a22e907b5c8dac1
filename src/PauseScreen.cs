/*
 * Pause menu buttons that call the GameManager's pause, restart and exit-to-menu methods.
 */
using UnityEngine;

public class PauseScreen : MonoBehaviour 
{

    public GameObject FirstBut;

    public void Resume()
    {
        GameManager.Instance.Pause();
    }

    public void Restart()
    {
        GameManager.Instance.RestartGame();
    }

    public void Exit()
    {
        GameManager.Instance.ExitToMenu();
    }
}
