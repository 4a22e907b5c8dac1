using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using Xunit;

/// <summary>The abyss run. AbbysManager sits on the parent room, its rooms below it.</summary>
public class AbyssTests : PuzzleWorld
{
    AbbysManager abyss;

    /// <summary>The abyss: one wave prefab per level unless told, a weak melee enemy as its only enemy.</summary>
    void Abyss(int levelZeroWaves = 1)
    {
        abyss = level.gameObject.AddComponent<AbbysManager>();
        abyss.enemyDictionary = new[] { Arena.Weak(Scenes.MeleeEnemy(Scenes.Prefabs, Vector3.zero)).gameObject };
        abyss.enemyWawes_lev_0 = Enumerable.Range(0, levelZeroWaves).Select(i => WavePrefab("Wave0_" + i)).ToArray();
        abyss.enemyWawes_lev_1 = new[] { WavePrefab("Wave1") };
        abyss.enemyWawes_lev_2 = new[] { WavePrefab("Wave2") };
        abyss.enemyWawes_lev_3 = new[] { WavePrefab("Wave3") };
    }

    /// <summary>A room's setup as its wave prefab holds it: one wave of one melee enemy.</summary>
    static GameObject WavePrefab(string name)
    {
        var room = Scenes.Prefab<AbbysRoomManager>(name);
        var setup = room.gameObject.AddComponent<AbysWawes>();
        setup.abbysTraps = new AbbysTrap[0];
        setup.allAbbysWaves = new[] { new AbbysWave { oneAbbysWave = new[] { new AbbysWaveEnemy { enemyObj = EnemyesEnum.melee, count = 1 } } } };
        return room.gameObject;
    }

    /// <summary>A room of the abyss: its trigger area, the enter door left of it, spawn points, an exit right of it and a fork to a puzzle room above it.</summary>
    AbbysRoomSpawnPoints Room(string name, NextAbbysEnum type, Vector3 at, int spawnPoints = 1)
    {
        var room = Scenes.Obj<AbbysRoomSpawnPoints>(name, level.transform, at);
        room.roomType = type;
        room.CollisionMask = Scenes.PlayerMask;
        Scenes.Box(room.gameObject, new Vector3(10, 2, 10), true);
        Scenes.Obj<DoorAbbys>("Enter", room.transform, new Vector3(-8, 0, 0));
        for (int i = 0; i < spawnPoints; i++) Scenes.Obj<EnemySpawnPoint>("Spawn" + i, room.transform, new Vector3(3, 0, 3 - 6 * i));
        Exit(room, NextAbbysEnum.battle, new Vector3(8, 0, 0));
        Exit(room, NextAbbysEnum.puzzle, new Vector3(0, 0, 8));
        return room;
    }

    static void Exit(AbbysRoomSpawnPoints room, NextAbbysEnum next, Vector3 local)
    {
        var exit = Scenes.Obj<ExitDoorAbbys>("Exit_" + next, room.transform, local);
        Scenes.Box(exit.gameObject, new Vector3(1, 2, 2), true);
        exit.CollisionMask = Scenes.PlayerMask;
        exit.nextAbbys = next;
    }

    static Vector3 EnterDoor(AbbysRoomSpawnPoints room) => room.GetComponentInChildren<DoorAbbys>().transform.position;

    /// <summary>The room running now (the one AbbysManager spawned last).</summary>
    static AbbysRoomManager Current()
    {
        UnityHost.Frame();
        return Object.FindObjectOfType<AbbysRoomManager>();
    }

    static EnemyController Enemy(AbbysRoomManager room) => room.GetComponentInChildren<EnemyController>();

    /// <summary>The player walks into the room's exit to the given kind of room and waits out the fade into it.</summary>
    void Leave(AbbysRoomSpawnPoints room, NextAbbysEnum next = NextAbbysEnum.battle)
    {
        MoveTo(room.transform.Find("Exit_" + next).position);
        UnityHost.Seconds(1.1f);
    }

    /// <summary>With the chance past 0.5 the next room surely shows its fork, which the player takes.</summary>
    void ToPuzzle(AbbysRoomSpawnPoints room)
    {
        abyss.razvilkaChance = 0.5f;
        Leave(room);
        Leave(room, NextAbbysEnum.puzzle);
    }

    [Fact]
    public void Cleared_abyss_room_exit_fades_into_the_next_room()
    {
        AbbysRoomSpawnPoints room = null;
        Build(() =>
        {
            Abyss();
            room = Room("RoomA", NextAbbysEnum.battle, new Vector3(0, 0, 100));
        });
        // The run starts at the first room's enter door.
        Assert.Equal(EnterDoor(room), player.transform.position);
        AbbysRoomManager first = Current();
        Assert.Equal("Wave0_0(Clone)", first.name);

        // Walking in starts its wave at the spawn point; the last death opens the room.
        MoveTo(room.transform.position);
        EnemyController enemy = Enemy(first);
        Assert.Equal(room.transform.Find("Spawn0").position, enemy.transform.position);
        Assert.Same(first, GameManager.Instance.roomManager);
        UnityHost.Frames(25);
        Arena.Kill(enemy);
        UnityHost.Frame();
        Assert.Same(level, GameManager.Instance.roomManager);

        // The exit holds the player while the screen goes dark, then the next room is there.
        MoveTo(room.transform.Find("Exit_battle").position);
        Assert.True(player.BehaviorState.InDialogueZone);
        UnityHost.Seconds(1.1f);
        Assert.False(player.BehaviorState.InDialogueZone);
        Assert.Equal(EnterDoor(room), player.transform.position);
        Assert.True(first == null);
        Assert.Equal("Wave1(Clone)", Current().name);
        ProCamera2D camera = Object.FindObjectOfType<ProCamera2D>();
        UnityHost.Seconds(1.1f);
        Assert.Equal(0f, camera.Fade);
    }

    [Fact]
    public void Difficulty_rises_when_a_levels_waves_run_out_and_level_3_ends_in_the_key_stone_room()
    {
        AbbysRoomSpawnPoints room = null, stone = null;
        Build(() =>
        {
            Abyss(2);
            room = Room("RoomA", NextAbbysEnum.battle, new Vector3(0, 0, 100));
            stone = Room("Stone", NextAbbysEnum.keyStone, new Vector3(50, 0, 100));
        });

        string[] waves = new string[5];
        for (int i = 0; i < waves.Length; i++)
        {
            if (i > 0) Leave(room);
            waves[i] = Current().name;
        }
        Assert.Equal(new[] { "Wave0_0(Clone)", "Wave0_1(Clone)" }, waves.Take(2).OrderBy(n => n));
        Assert.Equal(new[] { "Wave1(Clone)", "Wave2(Clone)", "Wave3(Clone)" }, waves.Skip(2));

        Leave(room);
        Assert.Equal("Wave3(Clone)", Current().name);
        Assert.Equal(EnterDoor(stone), player.transform.position);
    }

    [Fact]
    public void Puzzle_exit_shows_by_a_growing_chance_and_leads_to_a_puzzle_room()
    {
        AbbysRoomSpawnPoints room = null, puzzle = null;
        Build(() =>
        {
            Abyss(3);
            room = Room("RoomA", NextAbbysEnum.battle, new Vector3(0, 0, 100));
            puzzle = Room("Puzzle", NextAbbysEnum.puzzle, new Vector3(50, 0, 100));
        });
        // The chance starts at 0.05.
        Assert.False(room.transform.Find("Exit_puzzle").gameObject.activeSelf);

        // Past 0.5 the fork is sure, and it leads to the puzzle room.
        ToPuzzle(room);
        Assert.Equal(EnterDoor(puzzle), player.transform.position);
        // A puzzle room does not count toward the level: the next battle room is still level 0.
        Leave(puzzle);
        Assert.StartsWith("Wave0_", Current().name);
    }

    [Fact]
    public void Wrong_pillar_in_an_abyss_puzzle_starts_the_rooms_battle_whose_end_resets_the_puzzle()
    {
        AbbysRoomSpawnPoints room = null, puzzle = null;
        MGZone_Colonns zone = null;
        Build(() =>
        {
            Abyss();
            room = Room("RoomA", NextAbbysEnum.battle, new Vector3(0, 0, 100));
            puzzle = Room("Puzzle", NextAbbysEnum.puzzle, new Vector3(50, 0, 100));
            zone = Memory(puzzle.transform, Vector3.zero, 3, 2);
            zone.ifAbbys = true;
        });
        ToPuzzle(room);
        AbbysRoomManager before = Current();

        // Walking in starts the puzzle, not the room's battle (its trigger area is off); a wrong pillar starts that battle.
        MoveTo(puzzle.transform.position);
        Assert.Null(Enemy(before));
        Hit(Flashes(zone)[1]);
        UnityHost.Frames(25);
        Arena.Kill(Enemy(before));

        // Its end puts a new room setup in place and the puzzle back to its start.
        AbbysRoomManager after = Current();
        Assert.True(before == null);
        Assert.NotNull(after);
        Assert.True(zone.isCanUse);
    }

    [Fact]
    public void Endless_wave_brings_a_dead_enemy_back_at_the_rooms_spawn_points()
    {
        AbbysRoomSpawnPoints room = null;
        Build(() =>
        {
            Abyss();
            // Two enemies: the one left alive keeps the room closed.
            GameObject wave = abyss.enemyWawes_lev_0[0];
            wave.GetComponent<AbbysRoomManager>().ifInfifinyWave = true;
            wave.GetComponent<AbysWawes>().allAbbysWaves[0].oneAbbysWave[0].count = 2;
            room = Room("RoomA", NextAbbysEnum.battle, new Vector3(0, 0, 100), 2);
        });
        MoveTo(room.transform.position);
        MoveTo(Vector3.zero);
        EnemyController enemy = Enemy(Current());
        // The second shows within a second; made sturdy, it outlives swings that reach it too.
        UnityHost.Seconds(1);
        Current().enemyes[1].GetComponent<HealthEnemy>().CurrentHealth = 1000;
        Vector3[] points = { room.transform.Find("Spawn0").position, room.transform.Find("Spawn1").position };

        var seen = new System.Collections.Generic.HashSet<int>();
        for (int i = 0; i < 6; i++)
        {
            UnityHost.Frames(25);
            Arena.Kill(enemy);
            for (int frame = 0; frame < 150 && enemy.isDead; frame++) UnityHost.Frame();
            // Back at a point, give or take the push of the swing that killed it, which it keeps.
            seen.Add(System.Array.FindIndex(points, p => (p - enemy.transform.position).magnitude < 1f));
        }
        Assert.Equal(new[] { 0, 1 }, seen.OrderBy(i => i));
    }
}
