using UnityEngine;
using Xunit;

/// <summary>The rules the once-missing game classes carry, through the game's callers.</summary>
public class GameClassTests : LevelTest
{
    [Fact]
    public void EventManager_AddFinalScreen_reaches_GameEventsController_once()
    {
        Scenes.Obj<GameEventsController>("GameEvents");
        UnityHost.Frame();

        EventManager.TriggerEvent("AddFinalScreen");
        FinalScreen first = GUIManager.Instance.finalScr;
        Assert.NotNull(first);
        GUIManager.Instance.CloseAll();
        UnityHost.Frame();

        // The controller stopped listening when the event came.
        EventManager.TriggerEvent("AddFinalScreen");
        Assert.True(GUIManager.Instance.finalScr == null);
    }

    [Fact]
    public void EventManager_skips_a_listener_whose_object_is_gone()
    {
        var events = Scenes.Obj<GameEventsController>("GameEvents");
        UnityHost.Frame();
        Object.Destroy(events.gameObject);
        UnityHost.Frame();

        EventManager.TriggerEvent("AddFinalScreen");
        Assert.True(GUIManager.Instance.finalScr == null);
    }
}
