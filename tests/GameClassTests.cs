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

    [Fact]
    public void Enemy_state_goes_to_death_states_and_back_on_reboot()
    {
        // The player starts inside the start room, so its wave is out; the spawn clip ends at frame 20.
        EnemyController enemy = Object.FindObjectOfType<EnemyController>();
        UnityHost.Frames(25);
        Assert.True(enemy.State.IsSpawned);

        enemy.GetComponent<HealthEnemy>().TakeDamage(100, 0.5f, 0, -1);
        UnityHost.Frame();
        Assert.True(enemy.State.isDead);
        Assert.False(enemy.State.CanMelee);
        Assert.False(enemy.State.CanMoveFreely);

        enemy.Reboot();
        Assert.False(enemy.State.isDead);
        Assert.True(enemy.State.CanMelee);
        Assert.True(enemy.State.CanMoveFreely);
    }
}
