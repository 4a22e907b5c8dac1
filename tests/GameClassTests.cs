using UnityEngine;
using Xunit;

/// <summary>The rules the once-missing game classes carry, through the game's callers.</summary>
public class GameClassTests : LevelTest
{
    [Fact]
    public void EventManager_skips_a_listener_whose_object_is_gone()
    {
        // Level1 is left (the developer key "=" loads it again) while its GameEventsController listens.
        Scenes.Obj<GameEventsController>("GameEvents");
        UnityHost.Frame();
        Press("=");

        Zone<EnterZoneEvent>("End", default, z => z.ZoneEvent = "AddFinalScreen");
        UnityHost.Frames(3);
        Assert.True(GUIManager.Instance.finalScr == null);
    }
}
