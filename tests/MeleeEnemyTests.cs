/*
 * Fights the melee enemy of the example level's start room through the LevelTest arena. The tests
 * cover its chase and melee hits, death and restart, a body part across room changes, shock and
 * stun, coloured damage, and frost and poison buffs. The enemy and Health properties read
 * Arena.StartEnemy on each use. SpawnAlone and BuffFloor prepare a test: one keeps the player far
 * away while the spawn clip ends, the other drops a buff-carrying floor fire under the enemy.
 * TakeDamage is called directly with damage, an attack value, a stun time and a colour, and its
 * bool tells whether the hit landed.
 */
using UnityEngine;
using Xunit;

/// <summary>The melee enemy of the example's start room: its fight, hits, buffs and death.</summary>
public class MeleeEnemyTests : LevelTest
{
    static EnemyController enemy => Arena.StartEnemy;

    static HealthEnemy Health => enemy.GetComponent<HealthEnemy>();

    /// <summary>Lets the spawn clip end, with the player standing far off.</summary>
    void SpawnAlone()
    {
        Player.transform.position = new Vector3(0, 0, -30);
        UnityHost.Frames(25);
    }

    /// <summary>A floor fire under the enemy that gives the buff made here.</summary>
    GroundGorelka BuffFloor(float frostKoef, int poisonPower, float time)
    {
        // The fire is placed where the enemy stands. Its kinematic body is not moved by physics.
        GameObject go = Scenes.Obj("Gorelka", null, enemy.transform.position);
        Scenes.Box(go, new Vector3(4, 2, 4), true);
        go.AddComponent<UnityEngine.AI.NavMeshObstacle>();
        go.AddComponent<Rigidbody>().isKinematic = true;
        var floor = go.AddComponent<GroundGorelka>();
        floor.CollisionMask = Scenes.EnemyMask;
        // Damage 1 means each floor also costs 1 health besides its buff: 60 to 59, and later 59
        // to 58.
        floor.Damage = 1;
        var buff = Scenes.Prefab<Buff>("Buff");
        buff.frostKoef = frostKoef;
        buff.poisonPower = poisonPower;
        buff.buffTimer = time;
        floor.buff = buff.gameObject;
        return floor;
    }

    [Fact]
    public void Melee_enemy_chases_and_hits_the_player_then_dies_to_its_combo()
    {
        DreamRoomManager startRoom = Arena.Named<DreamRoomManager>("StartRoom");
        GameObject part = Scenes.Prefab("Part");
        part.AddComponent<BoxCollider>();
        part.AddComponent<Rigidbody>();
        part.AddComponent<GotoDarkAfterTime>().spriteRenderer = part.AddComponent<SpriteRenderer>();
        enemy.Parameters.PartAfterDeath = part;
        // The starting gap; it must be under half this by the time the enemy first hits.
        float far = Vector3.Distance(enemy.transform.position, Player.transform.position);

        // Waits up to 600 frames for the enemy's first hit, which takes the player from 100 to 90.
        for (int i = 0; i < 600 && Player._HealthPlayer.CurrentHealth == 100; i++) UnityHost.Frame();
        Assert.Equal(90, Player._HealthPlayer.CurrentHealth);
        Assert.True(Vector3.Distance(enemy.transform.position, Player.transform.position) < far / 2);

        // The player gets up, turns to the enemy and strikes: each hit takes 20 and pushes it back.
        UnityHost.Frames(20);
        // The knockback below moves the enemy toward +X, so holding D for two frames turns the
        // player to face it.
        HoldFor("d", 2);
        float x = enemy.transform.position.x;
        UnityHost.Tap("mouse 0");
        UnityHost.Frames(14);
        // One hit of 20 takes the enemy from 60 to 40; two more taps bring it to 0.
        Assert.Equal(40, Health.CurrentHealth);
        Assert.True(enemy.transform.position.x > x + 0.3f);
        for (int i = 0; i < 2; i++)
        {
            UnityHost.Tap("mouse 0");
            UnityHost.Frames(14);
        }

        Assert.True(enemy.isDead && enemy.State.isDead);
        Assert.False(enemy.State.CanMelee || enemy.State.CanMoveFreely);
        Assert.False(enemy.GetComponent<CapsuleCollider>().enabled);
        Assert.Equal(0, startRoom.EnemyesNum);
        GotoDarkAfterTime body = Object.FindObjectOfType<GotoDarkAfterTime>();
        // The part spawned on death is flung along +X, away from the player.
        Assert.True(body.GetComponent<Rigidbody>().velocity.x > 0);

        // The pause screen's Restart reboots the room: its enemy is alive again, able to move and strike.
        EnemyController dead = enemy;
        Press("escape");
        GameObject.Find("Restart").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // The assert checks the same object as before the restart, now alive again.
        Assert.True(!dead.State.isDead && dead.State.CanMelee && dead.State.CanMoveFreely);
    }

    [Fact]
    public void Body_part_goes_dark_though_the_player_left_its_room_and_came_back_before()
    {
        GameObject part = Scenes.Prefab("Part");
        part.AddComponent<BoxCollider>();
        part.AddComponent<Rigidbody>();
        var dark = part.AddComponent<GotoDarkAfterTime>();
        dark.spriteRenderer = part.AddComponent<SpriteRenderer>();
        dark.anima = part.AddComponent<Animator>();
        enemy.Parameters.PartAfterDeath = part;
        UnityHost.Frames(25);
        // Arena.Kill ends the enemy after its spawn, which drops the part.
        Arena.Kill(enemy);
        GotoDarkAfterTime body = Object.FindObjectOfType<GotoDarkAfterTime>();

        // Through the door into the corridor, which hides the start room, and back, within its 2 s.
        RoomManager startRoom = Arena.Named<RoomManager>("StartRoom");
        UnityHost.Hold("d");
        // Walks right until roomManager no longer equals parentRoomManager, for at most 300
        // frames.
        for (int i = 0; i < 300 && Game.roomManager == Game.parentRoomManager; i++) UnityHost.Frame();
        UnityHost.Release("d");
        Assert.False(body.gameObject.activeInHierarchy);
        UnityHost.Hold("s");
        for (int i = 0; i < 300 && Game.roomManager != startRoom; i++) UnityHost.Frame();
        UnityHost.Release("s");
        Assert.True(body.gameObject.activeInHierarchy);
        // 4.5 s is past the part's timer, so the time spent away from the room still counted
        // toward its going dark.
        UnityHost.Seconds(4.5f);
        Assert.False(body.GetComponent<Collider>().enabled);
        Assert.True(body.spriteRenderer.color.r < 0.5f);
    }

    [Fact]
    public void Hit_during_a_swing_shocks_without_stopping_it_and_a_long_stun_downs_the_enemy()
    {
        UnityHost.Frames(25);
        // Waits up to 600 frames for a swing to start.
        for (int i = 0; i < 600 && !enemy.State.MeleeAttacking; i++) UnityHost.Frame();
        Assert.True(Health.TakeDamage(5, 0.1f, 0.3f, -1));
        Assert.True(enemy.State.IsShocked);
        Assert.True(enemy.State.MeleeAttacking);
        Assert.False(enemy.State.IsStanned);

        // A stun of a second or more ends the swing; the hit clip's getUp lifts it.
        Assert.True(Health.TakeDamage(5, 0.2f, 1f, -1));
        Assert.True(enemy.State.IsStanned);
        Assert.False(enemy.State.MeleeAttacking);
        Vector3 at = enemy.transform.position;
        UnityHost.Frames(10);
        // The downed enemy holds its x for 10 frames; by frame 22 both states have cleared.
        Assert.Equal(at.x, enemy.transform.position.x, 2);
        UnityHost.Frames(12);
        Assert.False(enemy.State.IsStanned);
        Assert.False(enemy.State.IsShocked);
    }

    [Fact]
    public void Coloured_enemy_takes_only_its_colour_with_a_bonus()
    {
        SpawnAlone();
        // Colour 0 becomes the only colour that hurts this enemy.
        enemy.SetHitColor(0);
        // Another colour, or none as the hazards deal, costs nothing.
        Assert.True(Health.TakeDamage(10, 0.2f, 0, 2));
        Assert.True(Health.TakeDamage(10, 0.3f, 0, -1));
        Assert.Equal(60, Health.CurrentHealth);

        Assert.True(Health.TakeDamage(10, 0.4f, 0, 0));
        // 10 damage in colour 0 costs 15 health, 60 to 45, which is a bonus of half again.
        Assert.Equal(45, Health.CurrentHealth);
        // The same attack lands once.
        Assert.False(Health.TakeDamage(10, 0.4f, 0, 0));
    }

    [Fact]
    public void Frost_buff_slows_for_its_time_and_poison_ticks_every_half_second()
    {
        SpawnAlone();
        float speed = enemy.Parameters.Speed;
        BuffFloor(0.5f, 0, 1f);
        UnityHost.Frame();
        // A frostKoef of 0.5 halves both the nav agent's speed and the animator's speed.
        Assert.Equal(speed * 0.5f, enemy.agent.speed, 3);
        Assert.Equal(0.5f, enemy.m_Animator.speed);
        Assert.Equal(59, Health.CurrentHealth);
        UnityHost.Seconds(1.1f);
        Assert.Equal(speed, enemy.agent.speed, 3);
        // When the 1 s buff ends, the speed comes back and the tint returns to white.
        Assert.Equal(Color.white, enemy.spriteRenderer.color);

        BuffFloor(1f, 5, 1.2f);
        UnityHost.Frame();
        UnityHost.Seconds(2f);
        // The touch takes 1 (59 to 58). Poison then ticks three times at 5 during the 1.2 s buff,
        // after which poisonPower is reset to 0.
        Assert.Equal(58 - 3 * 5, Health.CurrentHealth);
        Assert.Equal(0, enemy.State.poisonPower);
    }
}
