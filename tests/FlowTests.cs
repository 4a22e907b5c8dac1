using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FlowTests : EngineTest
{
    [Fact]
    public void J9_BetweenSceneData_keeps_one_copy_across_LoadScene()
    {
        UnityHost.RegisterScene("Level1", () => new GameObject("BetweenSceneData").AddComponent<BetweenSceneData>());
        UnityHost.LoadScene("Level1");
        BetweenSceneData.Instance.dreamMoney = 42;

        SceneManager.LoadScene("Level1");
        UnityHost.Frame();

        Assert.Single(Object.FindObjectsOfType<BetweenSceneData>());
        Assert.Equal(42, BetweenSceneData.Instance.dreamMoney);
    }
}
