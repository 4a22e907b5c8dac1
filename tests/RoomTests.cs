/*
 * Arena builds battle rooms and kills enemies by driving input, and RoomTests uses it on the
 * Level1 that LevelTest loads to check door transitions, wave spawning, clearing and restarts.
 * Every step reads and changes shared game state: GameManager.Instance, the current
 * Game.roomManager and the player's position. A test first builds its pieces inside
 * UnityHost.Build, then lets the player enter the room, then waits frames for enemies to spawn
 * before Kill can reach them.
 */
using UnityEngine;
using Xunit;

/// <summary>Pieces the room, enemy and hazard tests share, built beside the example's Level1.</summary>
public static class Arena
{
    /// <summary>
    /// GameObject.Find sees only active objects and returns null when nothing matches, so a missing
    /// or inactive name ends in a NullReferenceException here.
    /// </summary>
    public static T Named<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// FindObjectOfType skips inactive objects, so this finds only an enemy that has already been
    /// activated.
    /// </summary>
    public static EnemyController StartEnemy => Object.FindObjectOfType<EnemyController>();

    /// <summary>Leaves a melee enemy 20 HP, which one swing takes.</summary>
    public static EnemyController Weak(EnemyController enemy)
    {
        enemy.GetComponent<HealthEnemy>().CurrentHealth = 20;
        // Returns the same enemy, so the call can wrap Scenes.MeleeEnemy inline.
        return enemy;
    }

    /// <summary>The player's X swings from just left of a spawned enemy until it dies; then the player stands where it stood.</summary>
    public static void Kill(EnemyControllerBase enemy)
    {
        Transform player = GameManager.Instance.Player.transform;
        // Saved so the test's own placement, such as Enter's far-off spot, survives the swings.
        Vector3 stood = player.position;
        // At most three swings. The loop stops as soon as the enemy is dead.
        for (int i = 0; i < 3 && !enemy.isDead; i++)
        {
            // The player is moved again before every swing because the enemy may have walked since
            // the last one.
            player.position = enemy.transform.position + Vector3.left;
            UnityHost.Tap("mouse 0");
            // Fourteen frames give the tapped attack time to land before isDead is checked again.
            UnityHost.Frames(14);
        }
        // Fails the test outright if three swings were not enough.
        Assert.True(enemy.isDead);
        player.position = stood;
    }

    /// <summary>A battle room under the level at z -30, with one wave of weak melee enemies per size given.</summary>
    public static DreamRoomManager Room(params int[] waveSizes) => Room(null, waveSizes);

    /// <summary>The same, with more pieces built into the room before it wakes.</summary>
    public static DreamRoomManager Room(System.Action<Transform> more, params int[] waveSizes)
    {
        DreamRoomManager room = null;
        UnityHost.Build(() =>
        {
            // The room is a child of the parent room manager at z -30 with a 12 by 2 by 8 box,
            // built inside UnityHost.Build so every piece exists when it starts.
            room = Scenes.Room("Arena", GameManager.Instance.parentRoomManager.transform, new Vector3(0, 0, -30), new Vector3(12, 2, 8));
            // Runs before the waves are added, so anything it builds comes ahead of the enemies.
            more?.Invoke(room.transform);
            foreach (int size in waveSizes)
            {
                var enemies = new EnemyControllerBase[size];
                // Enemies in a wave stand 2 apart from x -4 at z 2. A wave of 3 puts them at x -4,
                // -2 and 0.
                for (int i = 0; i < size; i++) enemies[i] = Weak(Scenes.MeleeEnemy(room.transform, new Vector3(-4 + 2 * i, 0, 2)));
                // One Wave call per size, so Waves[i] follows the argument order: Room(2, 1, 1, 1)
                // gives four waves.
                Scenes.Wave(room, enemies);
            }
            // The room gets exactly one door, at x 6 from its centre.
            room.Doors = new DoorBase[] { Scenes.Door("ArenaDoor", room.transform, new Vector3(6, 0, 0)) };
        });
        return room;
    }

    /// <summary>The player steps into the room's trigger, then stands far off so the fight does not reach it.</summary>
    public static void Enter(RoomManager room)
    {
        GameManager.Instance.Player.transform.position = room.transform.position;
        // Two frames inside let the room's trigger register the player before it is moved away.
        UnityHost.Frames(2);
        // Forty units further along -z, out of reach of the melee enemies at z 2.
        GameManager.Instance.Player.transform.position = room.transform.position + new Vector3(0, 0, -40);
    }
}

/// <summary>Rooms of the example's Level1: doors into the next room, waves, clearing and restarts.</summary>
public class RoomTests : LevelTest
{
    /// <summary>The start room's wave is out once Level1 is loaded; its enemy spawns and dies.</summary>
    static void WinStartRoom()
    {
        // Twenty-five frames give the start wave time to spawn its enemy so Kill has a target.
        UnityHost.Frames(25);
        Arena.Kill(Arena.StartEnemy);
        // One more frame for the room to react to the death.
        UnityHost.Frame();
    }

    static void WalkInto(RoomManager room)
    {
        UnityHost.Hold("d");
        // Walks right for up to 300 frames and stops once the room has become current. The key is
        // released either way, and the caller asserts the result.
        for (int i = 0; i < 300 && Game.roomManager != room; i++) UnityHost.Frame();
        UnityHost.Release("d");
    }

    /// <summary>A plain room 40 to the right, with a door and one melee enemy; the inspector's enemy count is given.</summary>
    static RoomManager Hall(int enemyCount)
    {
        RoomManager hall = null;
        UnityHost.Build(() =>
        {
            hall = Scenes.Obj<RoomManager>("Hall", null, new Vector3(40, 0, 0));
            // EnemyesNum is set from the argument, apart from the array below, which always holds
            // one enemy; Hall(0) counts none and Hall(1) counts that one.
            hall.EnemyesNum = enemyCount;
            hall.Doors = new DoorBase[] { Scenes.Door("HallDoor", hall.transform, new Vector3(-5, 0, 0)) };
            hall.enemyes = new EnemyControllerBase[] { Scenes.MeleeEnemy(hall.transform, new Vector3(3, 0, 0)) };
        });
        return hall;
    }

    [Fact]
    public void Door_takes_play_into_the_corridor_after_the_battle()
    {
        GameObject startRoom = GameObject.Find("StartRoom");
        // The corridor-side door is the SecondDoor of the start room's door, and its parent
        // carries the corridor's RoomManager.
        Door toStart = Arena.Named<Door>("DoorToCorridor").SecondDoor;
        RoomManager corridor = toStart.transform.parent.GetComponent<RoomManager>();
        Assert.False(corridor.gameObject.activeSelf);
        WinStartRoom();

        WalkInto(corridor);
        Assert.Same(corridor, Game.roomManager);
        Assert.True(corridor.gameObject.activeSelf);
        Assert.False(startRoom.activeSelf);
        Assert.Equal(toStart.ExitPoint.position, Player.transform.position);
        Assert.False(Player.BehaviorState.InDoor);
        Vector3 camera = Game.Camera.transform.position;
        // Only x and z are compared, since the camera sits at its own height.
        Assert.Equal(new Vector2(toStart.ExitPoint.position.x, toStart.ExitPoint.position.z), new Vector2(camera.x, camera.z));
    }

    [Fact]
    public void Door_with_a_JumpsSystem_leads_to_the_next_jump_doors_room()
    {
        Door toCorridor = Arena.Named<Door>("DoorToCorridor");
        RoomManager hall = Hall(0);
        var jumps = Scenes.Obj<JumpsSystem>("Jumps");
        // The jump door sits in the start room beside DoorToCorridor and leads to the hall's door.
        Door jump = Scenes.Door("Jump", toCorridor.transform.parent, new Vector3(-5, 0, 3));
        jump.SecondDoor = hall.Doors[0] as Door;
        jumps.jumpsObj = new[] { jump };
        toCorridor.jumpsSystem = jumps;
        WinStartRoom();

        WalkInto(hall);
        Assert.Equal(1, jumps.nowJumpNum);
        // The asserts show the jump door's target being copied onto DoorToCorridor and the door
        // moved to the jump door's place.
        Assert.Same(jump.SecondDoor, toCorridor.SecondDoor);
        Assert.Equal(toCorridor.transform.position, jump.transform.position);
        Assert.True(jump.ifUsed);
        Assert.True(hall.gameObject.activeSelf);
        Assert.Equal(jump.SecondDoor.ExitPoint.position, Player.transform.position);
    }

    [Fact]
    public void Start_room_fights_its_wave_behind_closed_doors_then_opens()
    {
        DreamRoomManager startRoom = Arena.Named<DreamRoomManager>("StartRoom");
        Door door = Arena.Named<Door>("DoorToCorridor");
        Door gate = Scenes.Door("Gate", Game.parentRoomManager.transform, new Vector3(0, 0, -10));
        // Closed first, so the later ifDoorOpened check shows that clearing the room ran
        // AfterRoomAction.
        gate.openDoor(false);
        startRoom.AfterRoomAction = gate;

        // The player stands in the start room from the first frame: its trigger has started the fight.
        Assert.Same(startRoom, Game.roomManager);
        Assert.Contains(startRoom, CheckPSystem.Instance.rooms.ToArray());
        Assert.True(Arena.StartEnemy.gameObject.activeSelf);
        Assert.Equal(1, startRoom.EnemyesNum);
        // The door's collider stays off for as long as the fight goes on.
        Assert.False(door.GetComponent<BoxCollider>().enabled);
        Assert.Same(SoundManager.Instance.mus_battle, SoundManager.Instance.musicSource.clip);

        WinStartRoom();
        Assert.True(door.GetComponent<BoxCollider>().enabled);
        Assert.True(gate.ifDoorOpened);
        Assert.Same(Game.parentRoomManager, Game.roomManager);
        Assert.Same(SoundManager.Instance.mus_silent, SoundManager.Instance.musicSource.clip);
    }

    [Fact]
    public void Waves_join_by_enemies_left_by_timer_or_after_a_full_clear()
    {
        DreamRoomManager room = Arena.Room(2, 1, 1, 1);
        EnemyWaves[] waves = room.Waves;
        // Wave 1 ignores the previous wave and joins once one enemy is left.
        waves[1].ifSpawnAfterPrevWave = false;
        waves[1].SpawnIfenemyLeftNum = 1;
        // Wave 2 joins on a one-second timer instead.
        waves[2].spawnTimer = 1;
        Arena.Enter(room);
        Assert.False(room.Doors[0].ifDoorOpened);

        // The second enemy of a wave follows within a second.
        UnityHost.Seconds(1.5f);
        Assert.Equal(2, room.EnemyesNum);
        // Wave 0 drops from two enemies to one, which meets wave 1's condition of one left.
        Arena.Kill(waves[0].enemyes[0]);
        Assert.True(waves[1].enemyes[0].gameObject.activeSelf);
        Assert.False(waves[2].enemyes[0].gameObject.activeSelf);

        // Wave 2 comes by its timer while the others still fight.
        UnityHost.Seconds(1.1f);
        Assert.True(waves[2].enemyes[0].gameObject.activeSelf);
        Assert.Equal(3, room.EnemyesNum);

        // Wave 3 waits for a full clear.
        UnityHost.Frames(25);
        Arena.Kill(waves[0].enemyes[1]);
        Arena.Kill(waves[1].enemyes[0]);
        // Wave 3 joins only when no enemy is left, so it stays inactive while wave 2's enemy
        // lives.
        Assert.False(waves[3].enemyes[0].gameObject.activeSelf);
        Arena.Kill(waves[2].enemyes[0]);
        Assert.True(waves[3].enemyes[0].gameObject.activeSelf);
        Assert.Same(room, Game.roomManager);

        UnityHost.Frames(25);
        Arena.Kill(waves[3].enemyes[0]);
        Assert.True(room.Doors[0].ifDoorOpened);
        Assert.Same(Game.parentRoomManager, Game.roomManager);
    }

    [Fact]
    public void Uncounted_enemy_neither_holds_the_room_nor_stays_after_it()
    {
        GunEnemy gun = null;
        DreamRoomManager room = Arena.Room(t =>
        {
            GameObject go = Scenes.Obj("Gun", t, new Vector3(4, 0, -2), Scenes.EnemyLayer);
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<UnityEngine.AI.NavMeshAgent>();
            go.AddComponent<AIState>();
            go.AddComponent<HealthEnemy>();
            gun = go.AddComponent<GunEnemy>();
            gun.m_Animator = go.AddComponent<Animator>();
            // A gun enemy built by hand, not made weak and given no place in waveSizes.
            gun.distanceToAttack = 0;
        }, 1);
        EnemyControllerBase melee = room.Waves[0].enemyes[0];
        // The wave is replaced after the room is built, gun first. The count of 1 below shows the
        // gun is not counted.
        room.Waves[0].enemyes = new EnemyControllerBase[] { gun, melee };
        Arena.Enter(room);
        UnityHost.Seconds(1.5f);
        Assert.True(gun.gameObject.activeSelf);
        Assert.Equal(1, room.EnemyesNum);

        Arena.Kill(melee);
        Assert.Same(Game.parentRoomManager, Game.roomManager);
        Assert.False(gun.gameObject.activeSelf);
    }

    [Fact]
    public void Svetofor_colours_the_rooms_enemies_in_turn_until_the_battle_ends()
    {
        SvetoforForRoom svetofor = null;
        DreamRoomManager room = Arena.Room(t =>
        {
            svetofor = Scenes.Obj<SvetoforForRoom>("Svetofor", t);
            // As the asserts read them, each pair is a 0.5 s step and a colour index. Colour 2
            // shows at 0.6 s, colour 5 (above 3) shows none at 1.1 s, and colour 2 is back at 1.6
            // s.
            svetofor.timing = new[] { new Vector2(0.5f, 2), new Vector2(0.5f, 5) };
            // Four lights, indexed 0 to 3.
            svetofor.colors = new[] { Scenes.Obj("Red", t), Scenes.Obj("Green", t), Scenes.Obj("Blue", t), Scenes.Obj("White", t) };
        }, 1);
        room.svetofor = svetofor;
        EnemyControllerBase enemy = room.Waves[0].enemyes[0];
        Arena.Enter(room);

        UnityHost.Seconds(0.6f);
        Assert.True(svetofor.colors[2].activeSelf);
        Assert.Equal(2, enemy.colorToHit);
        // A colour above 3 turns the light off.
        UnityHost.Seconds(0.5f);
        Assert.False(svetofor.colors[2].activeSelf);
        Assert.Equal(-1, enemy.colorToHit);
        UnityHost.Seconds(0.5f);
        Assert.Equal(2, enemy.colorToHit);

        Arena.Kill(enemy);
        Assert.False(svetofor.colors[2].activeSelf);
        Assert.Equal(-1, room.roomColor);
    }

    [Fact]
    public void KillAllTuner_hit_kills_the_rooms_enemies_and_opens_it()
    {
        KillAllTuner tuner = null;
        DreamRoomManager room = Arena.Room(t =>
        {
            GameObject go = Scenes.Obj("Pillar", t, new Vector3(0, 0, -3), Scenes.WallLayer);
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<UnityEngine.AI.NavMeshObstacle>();
            tuner = go.AddComponent<KillAllTuner>();
            tuner.anima = go.AddComponent<Animator>();
            tuner.ifUsable = true;
        }, 2);
        Arena.Enter(room);
        UnityHost.Frames(25);
        // Placed 1.5 units left of the pillar and walked toward it so the swing reaches it.
        Player.transform.position = tuner.transform.position + new Vector3(-1.5f, 0, 0);
        HoldFor("d", 2);
        UnityHost.Tap("mouse 0");
        UnityHost.Frames(10);

        Assert.True(room.Waves[0].enemyes[0].isDead);
        Assert.True(room.Doors[0].ifDoorOpened);
        Assert.False(tuner.GetComponent<CapsuleCollider>().enabled);
        UnityHost.Seconds(1.5f);
        Assert.Same(Game.parentRoomManager, Game.roomManager);
        EnemyControllerBase second = room.Waves[0].enemyes[1];
        // The second enemy may not have spawned yet, so either state counts as cleared.
        Assert.True(second.isDead || !second.gameObject.activeSelf);
    }

    [Fact]
    public void KillAllInRoom_timer_clears_the_room_its_time_after_entry()
    {
        KillAllInRoom_timer timer = null;
        DreamRoomManager room = Arena.Room(t =>
        {
            timer = Scenes.Obj<KillAllInRoom_timer>("Timer", t);
            // The trigger matches the room's 12 by 2 by 8 size, so Enter's two frames inside start
            // the timer.
            Scenes.Box(timer.gameObject, new Vector3(12, 2, 8), true);
            timer.CollisionMask = Scenes.PlayerMask;
            timer.timeToKill = 1;
            timer.RoomObject = t.gameObject;
        }, 1);
        EnemyControllerBase enemy = room.Waves[0].enemyes[0];
        Arena.Enter(room);
        // 0.9 s and 1.1 s lie on either side of timeToKill of 1 s.
        UnityHost.Seconds(0.9f);
        Assert.False(enemy.isDead);

        UnityHost.Seconds(0.2f);
        Assert.True(enemy.isDead);
        Assert.False(timer.gameObject.activeSelf);
        UnityHost.Seconds(0.5f);
        Assert.Same(Game.parentRoomManager, Game.roomManager);
    }

    [Fact]
    public void RestartRoom_rearms_a_used_room_and_hides_one_disabled_on_awake()
    {
        DreamRoomManager startRoom = Arena.Named<DreamRoomManager>("StartRoom");
        EnemyController enemy = Arena.StartEnemy;
        WinStartRoom();

        startRoom.RestartRoom();
        Assert.False(enemy.gameObject.activeSelf);
        // The asserts show that RestartRoom deactivates the enemy and sets its health to 60.
        Assert.Equal(60, enemy.GetComponent<HealthEnemy>().CurrentHealth);
        // Stepping out to z 10 and back to the origin fires the room's trigger again.
        Player.transform.position = new Vector3(0, 0, 10);
        UnityHost.Frames(2);
        Player.transform.position = Vector3.zero;
        UnityHost.Frames(2);
        Assert.True(enemy.gameObject.activeSelf);
        Assert.Same(startRoom, Game.roomManager);

        startRoom.ifDisabledOnAwake = true;
        startRoom.RestartRoom();
        Assert.False(startRoom.gameObject.activeSelf);
    }

    [Fact]
    public void Plain_room_keeps_its_doors_closed_while_its_enemies_live()
    {
        RoomManager hall = Hall(1);
        Door hallDoor = (Door)hall.Doors[0];
        // DoorToCorridor now leads to the hall, so walking right out of the start room enters it.
        Arena.Named<Door>("DoorToCorridor").SecondDoor = hallDoor;
        WinStartRoom();
        Assert.False(hallDoor.ifDoorOpened);

        WalkInto(hall);
        UnityHost.Frames(25);
        Arena.Kill(hall.enemyes[0]);
        Assert.True(hallDoor.ifDoorOpened);

        // The count stays at zero; the first enemy added closes the doors again.
        hall.RemoveEnemy(hall.enemyes[0]);
        Assert.Equal(0, hall.EnemyesNum);
        // With the count at zero, one AddEnemy call is enough to close the doors again.
        hall.AddEnemy();
        Assert.False(hallDoor.ifDoorOpened);
    }
}
