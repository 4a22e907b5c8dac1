using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using Xunit;

public class CameraTests : EngineTest
{
    /// <summary>What GameManager.Awake needs, the GameManager and the camera, which registers itself.</summary>
    static ProCamera2D BuildManagerAndCamera()
    {
        new GameObject("SoundManager").AddComponent<SoundManager>();
        new GameObject("BetweenSceneData").AddComponent<BetweenSceneData>();
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.TargetCursor = new GameObject("TargetCursor");
        gm.TargetCursor.transform.parent = prefabs.transform;
        GameObject cam = new GameObject("Camera");
        cam.transform.position = new Vector3(0, 10, 0);
        return cam.AddComponent<ProCamera2D>();
    }

    [Fact]
    public void DoFadeIn_runs_ActionAfterFadeIn_after_its_time_and_pause()
    {
        ProCamera2D camera = null;
        UnityHost.Build(() => camera = BuildManagerAndCamera());
        UnityHost.Frame();

        GameManager.Instance.OnlyFadeInOut(1f, 0.5f);
        UnityHost.Seconds(1.1f);
        Assert.Equal(1f, camera.Fade);
        UnityHost.Seconds(0.3f);
        Assert.Equal(1f, camera.Fade);

        // The pause is over: ActionAfterFadeIn has started DoFadeOut(1).
        UnityHost.Seconds(0.3f);
        Assert.True(camera.Fade < 1f);
        UnityHost.Seconds(1f);
        Assert.Equal(0f, camera.Fade);
    }
}
