using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading screen spawned by the portals. It loads the named level at once.
/// </summary>
public class Preloader : MonoBehaviour
{
    public void SyncLoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }
}
