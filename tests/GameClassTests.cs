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
