using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// A level without the example's rooms: managers, camera, the player at the origin and the parent
/// room "Level" (a DreamRoomManager) that puzzle rooms sit in. Places the player by moving it.
/// </summary>
public abstract class PuzzleWorld : EngineTest
{
    protected PlayerCotroller player;
    protected DreamRoomManager level;
    static float swing;

    /// <summary>Builds the level and what the test adds to it, then runs the first frame.</summary>
    protected void Build(System.Action more)
    {
        UnityHost.Build(() =>
        {
            Scenes.NewPrefabHolder();
            player = Scenes.Managers(Vector3.zero);
            level = Scenes.Obj<DreamRoomManager>("Level");
            level.ifParentRoom = true;
            level.ifStartRoom = true;
            level.Waves = new EnemyWaves[0];
            level.Doors = new DoorBase[0];
            more();
        });
        UnityHost.Frame();
    }

    protected void MoveTo(Vector3 position)
    {
        player.transform.position = position;
        UnityHost.Frames(2);
    }

    /// <summary>What the player's weapon does to a HitObject: a hit only while it is usable, each swing a new attack id.</summary>
    protected static bool Hit(HitObject target, int color = 0, int damage = 10) =>
        target.ifUsable && target.TakeDamage(damage, ++swing, 0.3f, color);

    /// <summary>A door a puzzle opens: closed, its solid collider on.</summary>
    protected static DoorWithAnima PuzzleDoor(Transform parent)
    {
        var door = Scenes.Obj<DoorWithAnima>("PuzzleDoor", parent, new Vector3(0, 0, 6));
        door.ifDoorOpened = false;
        door.anima = door.gameObject.AddComponent<Animator>();
        door.boxCol = Scenes.Box(door.gameObject, new Vector3(2, 2, 1), false);
        return door;
    }

    /// <summary>A pillar: its capsule, a navmesh obstacle and its animator.</summary>
    protected static T Pillar<T>(string name, Transform parent, Vector3 at) where T : HitObject
    {
        var pillar = Scenes.Obj<T>(name, parent, at);
        pillar.gameObject.AddComponent<CapsuleCollider>();
        pillar.gameObject.AddComponent<NavMeshObstacle>();
        pillar.anima = pillar.gameObject.AddComponent<Animator>();
        return pillar;
    }

    /// <summary>The memory puzzle: red flashes only, 0.2 s apart; a key and a door as its reward.</summary>
    protected static MGZone_Colonns Memory(Transform parent, Vector3 at, int pillars, int startSteps)
    {
        var zone = Scenes.Obj<MGZone_Colonns>("Memory", parent, at);
        Scenes.Box(zone.gameObject, new Vector3(8, 2, 8), true);
        zone.CollisionMask = Scenes.PlayerMask;
        zone.butUp = Scenes.Obj("ButUp", zone.transform);
        zone.butDown = Scenes.Obj("ButDown", zone.transform);
        zone.startSteps = startSteps;
        zone.oneMoveTime = 0.2f;
        zone.ifUseGreen = false;
        zone.ifUseBlue = false;
        zone.Key = Scenes.Prefab("Key");
        zone.doorToOpen = PuzzleDoor(zone.transform).gameObject;
        zone.colonns = new MGColonna[pillars];
        for (int i = 0; i < pillars; i++) zone.colonns[i] = Pillar<MGColonna>("Pillar" + i, zone.transform, new Vector3(2 * i - 2, 0, 3));
        return zone;
    }

    /// <summary>Watches the pillars flash until they can be hit; returns them in the order they flashed.</summary>
    protected static List<MGColonna> Flashes(MGZone_Colonns zone)
    {
        var order = new List<MGColonna>();
        for (int frame = 0; frame < 300 && !zone.colonns[0].ifUsable; frame++)
        {
            UnityHost.Frame();
            foreach (MGColonna pillar in zone.colonns.Where(p => p.anima.GetBool("0")))
            {
                order.Add(pillar);
                pillar.anima.ResetTrigger("0");
            }
        }
        return order;
    }

    protected static bool Exists(string name) => GameObject.Find(name) != null;
}

/// <summary>The puzzles, the colour and trap pillars, and the absorb traps.</summary>
public class PuzzleTests : PuzzleWorld
{
    [Fact]
    public void Memory_pillars_hit_in_the_flashed_order_drop_the_key_and_open_the_door()
    {
        MGZone_Colonns zone = null;
        Build(() => zone = Memory(level.transform, new Vector3(0, 0, 20), 3, 2));
        MoveTo(zone.transform.position);

        // Rounds of 2 and 3 steps; then the game is finished.
        for (int steps = 2; steps <= 3; steps++)
        {
            List<MGColonna> round = Flashes(zone);
            Assert.Equal(steps, round.Count);
            foreach (MGColonna pillar in round) Assert.True(Hit(pillar));
            UnityHost.Seconds(0.6f);
        }
        UnityHost.Seconds(0.2f);

        DoorWithAnima door = zone.doorToOpen.GetComponent<DoorWithAnima>();
        Assert.True(zone.ifGameFinished);
        Assert.True(Exists("Key(Clone)"));
        Assert.True(door.ifDoorOpened);
        Assert.False(door.boxCol.enabled);
    }

    [Fact]
    public void Wrong_pillar_freezes_the_memory_puzzle_and_its_battle_reboots_it()
    {
        MGZone_Colonns zone = null;
        Build(() =>
        {
            zone = Memory(level.transform, new Vector3(0, 0, 20), 3, 2);
            DreamRoomManager battle = Scenes.Room("MemoryBattle", Scenes.Prefabs, Vector3.zero, new Vector3(10, 2, 10));
            Scenes.Wave(battle, Arena.Weak(Scenes.MeleeEnemy(battle.transform, new Vector3(4, 0, 0))));
            zone.mgBattle = battle.gameObject;
        });
        MoveTo(zone.transform.position);
        List<MGColonna> round = Flashes(zone);

        // The second pillar first: the puzzle freezes and its battle room starts around the player.
        Hit(round[1]);
        UnityHost.Frames(25);
        Assert.False(zone.isCanUse);
        Assert.DoesNotContain(zone.colonns, p => p.ifUsable);
        DreamRoomManager battleRoom = GameObject.Find("MemoryBattle(Clone)").GetComponent<DreamRoomManager>();
        Assert.Same(battleRoom, GameManager.Instance.roomManager);

        Arena.Kill(battleRoom.Waves[0].enemyes[0]);
        UnityHost.Frame();
        Assert.True(zone.isCanUse);
        Assert.True(zone.butUp.activeSelf);

        // Walking in again starts a new game from its first round.
        MoveTo(Vector3.zero);
        MoveTo(zone.transform.position);
        Assert.Equal(2, Flashes(zone).Count);
    }

    /// <summary>The power room: a battle room with one weak enemy, two timed targets and a key and door reward.</summary>
    MGZone_Power Power(float gameTime)
    {
        var room = Scenes.Obj<MGZone_Power>("PowerRoom", level.transform, new Vector3(0, 0, 20));
        Scenes.Box(room.gameObject, new Vector3(12, 2, 12), true);
        room.gameObject.AddComponent<EnterZoneTrigger>().CollisionMask = Scenes.PlayerMask;
        room.Waves = new EnemyWaves[0];
        room.Doors = new DoorBase[0];
        EnemyController enemy = Arena.Weak(Scenes.MeleeEnemy(room.transform, new Vector3(5, 0, 5)));
        Scenes.Wave(room, enemy);
        room.butUp = Scenes.Obj("ButUp", room.transform);
        room.butDown = Scenes.Obj("ButDown", room.transform);
        room.Key = Scenes.Prefab("Key");
        room.PosToKey = Scenes.Obj("KeyPoint", room.transform, new Vector3(0, 0, 3)).transform;
        room.doorToOpen = PuzzleDoor(room.transform).gameObject;
        room.powerObjects = new PowerObj[2];
        for (int i = 0; i < 2; i++)
        {
            room.powerObjects[i] = Scenes.Obj<PowerObj>("PowerObj", room.transform, new Vector3(8 * i - 4, 0, 0));
            room.powerObjects[i].gameTime = gameTime;
            room.powerObjects[i].DamageNumber = enemy.GetComponent<HealthEnemy>().DamageNumber;
        }
        return room;
    }

    [Fact]
    public void Power_target_broken_in_time_opens_the_room_and_gives_the_key_and_door()
    {
        MGZone_Power room = null;
        Build(() => room = Power(0.3f));
        MoveTo(room.transform.position);
        PowerObj target = room.powerObjects[0];

        Assert.True(Hit(target, 0, 40));
        Assert.True(Hit(target, 0, 40));
        Assert.False(Exists("Key(Clone)"));
        Assert.True(Hit(target, 0, 40));

        // GameWin: the room opens, the broken target stops counting down, and FinishGame gives its reward.
        Assert.True(room.ifGameFinished);
        Assert.False(target.ifUsable);
        Assert.Equal(room.PosToKey.position, GameObject.Find("Key(Clone)").transform.position);
        Assert.True(room.doorToOpen.GetComponent<DoorWithAnima>().ifDoorOpened);

        // The game ends once: the other target gives no second key, and the timers running out
        // before the room hands back fail nothing, so it does not reboot for another game.
        for (int i = 0; i < 3; i++) Hit(room.powerObjects[1], 0, 40);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Key(Clone)");
        UnityHost.Seconds(0.6f);
        Assert.Same(level, GameManager.Instance.roomManager);
        Assert.True(room.Waves[0].enemyes[0].isDead);
        UnityHost.Seconds(3.1f);
        Assert.False(room.butUp.activeSelf);
    }

    [Fact]
    public void Power_target_timed_out_leaves_no_key_and_the_room_reboots_after_its_battle()
    {
        MGZone_Power room = null;
        Build(() => room = Power(0.3f));
        MoveTo(room.transform.position);
        PowerObj target = room.powerObjects[0];
        UnityHost.Frames(25);
        Assert.False(Hit(target, 0, 40));

        Arena.Kill(room.Waves[0].enemyes[0]);
        UnityHost.Frame();
        Assert.Same(level, GameManager.Instance.roomManager);
        Assert.False(Exists("Key(Clone)"));
        Assert.False(room.butUp.activeSelf);

        // restartTime later the room can be entered again, and its target counts down anew.
        UnityHost.Seconds(3.1f);
        Assert.True(room.butUp.activeSelf);
        MoveTo(Vector3.zero);
        MoveTo(room.transform.position);
        Assert.True(Hit(target, 0, 40));
    }

    /// <summary>The colour the column shows now: the copy of its red, green or blue art.</summary>
    static int Shown(SkillKolonna column)
    {
        for (int i = 0; i < 3; i++)
            if (column.transform.Find(column.treeColors[i].name + "(Clone)") != null) return i;
        return -1;
    }

    [Fact]
    public void SkillKolonna_three_shown_colours_in_time_open_its_door_a_wrong_or_late_hit_restarts_it()
    {
        SkillKolonna column = null;
        Build(() =>
        {
            column = Scenes.Obj<SkillKolonna>("SkillKolonna", level.transform, new Vector3(0, 0, 20));
            column.ifUsable = true;
            column.treeColors = new[] { Scenes.Prefab("Red"), Scenes.Prefab("Green"), Scenes.Prefab("Blue") };
            column.colorPoints = new Transform[3];
            for (int i = 0; i < 3; i++) column.colorPoints[i] = Scenes.Obj("Point" + i, column.transform, new Vector3(0, i, 0)).transform;
            column.gameObject.AddComponent<OpenDoorAfterDeath>().doorToOpen = PuzzleDoor(level.transform).gameObject;
        });
        UnityHost.Frame();

        // A wrong colour: hits are refused for a second, then a colour shows at the first point again.
        Hit(column, (Shown(column) + 1) % 3);
        Assert.False(Hit(column, Shown(column)));
        UnityHost.Seconds(1.1f);
        // Too slow: the next colour must be hit within hitTime.
        Assert.True(Hit(column, Shown(column)));
        UnityHost.Seconds(0.6f);
        Assert.False(column.ifUsable);
        UnityHost.Seconds(1.1f);

        for (int step = 0; step < 3; step++)
        {
            Assert.Equal(column.colorPoints[step].position, column.transform.Find(column.treeColors[Shown(column)].name + "(Clone)").position);
            Hit(column, Shown(column));
            UnityHost.Frame();
        }
        Assert.False(column.ifUsable);
        Assert.True(GameObject.Find("PuzzleDoor").GetComponent<DoorWithAnima>().ifDoorOpened);
    }

    [Fact]
    public void Hit_pillars_recolour_the_room_and_fire_the_spikes()
    {
        DreamRoomManager room = null;
        EnemyController enemy = null;
        ChangeColorTuner tuner = null;
        ManyChangeColorTuner[] many = new ManyChangeColorTuner[2];
        ColonnaForTrap trap = null;
        PeakForBoss peak = null;
        Build(() =>
        {
            room = Scenes.Room("ColourRoom", level.transform, new Vector3(0, 0, 20), new Vector3(12, 2, 12));
            enemy = Scenes.MeleeEnemy(room.transform, new Vector3(5, 0, 5));
            Scenes.Wave(room, enemy);
            tuner = Pillar<ChangeColorTuner>("Tuner", room.transform, new Vector3(-4, 0, 0));
            tuner.changeColorTo = 2;
            var group = Scenes.Obj<ManyColonsRoomColorTuner>("Tuners", room.transform);
            for (int i = 0; i < 2; i++) many[i] = Pillar<ManyChangeColorTuner>("ManyTuner" + i, group.transform, new Vector3(-4, 0, 2 + 2 * i));
            trap = Pillar<ColonnaForTrap>("TrapPillar", room.transform, new Vector3(4, 0, -4));
            peak = Scenes.Obj<PeakForBoss>("Spikes", room.transform, new Vector3(2, 0, -4));
            peak.anima = peak.gameObject.AddComponent<Animator>();
            Scenes.Box(peak.gameObject, Vector3.one, true);
            trap.targets = new[] { peak };
            foreach (HitObject pillar in new HitObject[] { tuner, many[0], many[1], trap }) pillar.ifUsable = true;
        });
        MoveTo(room.transform.position);

        // One colour pillar recolours the room and its enemies at once.
        Hit(tuner);
        Assert.Equal(2, room.roomColor);
        Assert.Equal(2, enemy.colorToHit);
        // A group recolours it (here back to none) when its last pillar falls.
        Hit(many[0]);
        Assert.Equal(2, room.roomColor);
        Hit(many[1]);
        Assert.Equal(-1, room.roomColor);
        Assert.Equal(-1, enemy.colorToHit);

        // The trap pillar raises its spikes and goes down; the spikes go down timeToStayON later.
        Hit(trap);
        UnityHost.Frame();
        Assert.True(peak.anima.GetBool("ifOpen"));
        Assert.Equal(-1, trap.anima.GetInteger("stateUP"));
        UnityHost.Seconds(1.1f);
        Assert.False(peak.anima.GetBool("ifOpen"));
    }

    [Fact]
    public void Absorb_traps_fill_from_deaths_nearby_then_fire()
    {
        EnemyController[] enemies = new EnemyController[3];
        AbsorbCircle circle = null;
        Gargulya gargulya = null;
        Build(() =>
        {
            DreamRoomManager room = Scenes.Room("AbsorbRoom", level.transform, new Vector3(0, 0, 20), new Vector3(24, 2, 8));
            // Two weak enemies die beside the traps, one far away; they stand still.
            Vector3[] at = { new Vector3(-10, 0, 0), new Vector3(8, 0, 1), new Vector3(8, 0, -1) };
            for (int i = 0; i < 3; i++)
            {
                enemies[i] = Arena.Weak(Scenes.MeleeEnemy(room.transform, at[i]));
                enemies[i].DefaultParameters.Speed = 0;
            }
            Scenes.Wave(room, enemies);
            circle = Absorber<AbsorbCircle>("Circle", new Vector3(8, 0, 20), 2);
            circle.boomSpawnObj = Scenes.Prefab("CircleBoom");
            gargulya = Absorber<Gargulya>("Gargulya", new Vector3(9, 0, 20), 5);
            gargulya.boomSpawnObj = Scenes.Prefab("GargulyaBoom");
            gargulya.CollisionMask = Scenes.EnemyMask;
        });
        MoveTo(new Vector3(0, 0, 20));
        UnityHost.Seconds(1.5f);

        Arena.Kill(enemies[0]);
        UnityHost.Frame();
        Assert.Equal(0, circle.energyNow);
        Arena.Kill(enemies[1]);
        UnityHost.Frame();
        Assert.Equal(15, circle.energyNow);
        Assert.True(circle.energyOrbs[0].activeSelf);
        Assert.False(circle.energyOrbs[1].activeSelf);
        // Not full yet: a hit does nothing.
        circle.TakeDamage(10, 1, 0, 0);
        Arena.Kill(enemies[2]);
        UnityHost.Frames(2);
        Assert.False(Exists("CircleBoom(Clone)"));

        // Full: the circle shows itself charged, arms at once and blows up on a hit; 0.4 s later it is empty again.
        Assert.True(circle.anima.GetBool("ifCharged"));
        circle.TakeDamage(10, 2, 0, 0);
        Assert.True(Exists("CircleBoom(Clone)"));
        UnityHost.Seconds(0.5f);
        Assert.Equal(0, circle.energyNow);
        Assert.False(circle.GetComponent<BoxCollider>().enabled);

        // The gargoyle arms turningOnTime after filling; then a chess piece inside sets it off.
        GameObject piece = Scenes.Obj("Piece", null, new Vector3(9, 0, 20), Scenes.EnemyLayer);
        piece.AddComponent<AIState>();
        piece.AddComponent<ShahmatController>();
        piece.AddComponent<Rigidbody>().isKinematic = true;
        Scenes.Box(piece, Vector3.one, false);
        UnityHost.Frames(2);
        Assert.False(Exists("GargulyaBoom(Clone)"));
        UnityHost.Seconds(0.6f);
        Assert.True(Exists("GargulyaBoom(Clone)"));
        Assert.Equal(0, gargulya.energyNow);
    }

    /// <summary>An absorb trap in the parent room: full after two deaths within 3 units.</summary>
    T Absorber<T>(string name, Vector3 at, int orbs) where T : AbsorbObject
    {
        var trap = Scenes.Obj<T>(name, level.transform, at);
        Scenes.Box(trap.gameObject, new Vector3(2, 2, 2), true);
        trap.anima = trap.gameObject.AddComponent<Animator>();
        trap.absorbDistanse = 3;
        trap.energyNeed = 20;
        trap.energyForOne = 15;
        GameObject[] energyOrbs = Enumerable.Range(0, orbs).Select(i => Scenes.Obj("Orb" + i, trap.transform)).ToArray();
        GameObject ready = Scenes.Prefab(name + "Ready");
        GameObject zoneEffect = Scenes.Obj("InZone", trap.transform);
        if (trap is AbsorbCircle c) { c.energyOrbs = energyOrbs; c.energyReadyObj = ready; c.inAbsorbZoneEff = zoneEffect; }
        if (trap is Gargulya g) { g.energyOrbs = energyOrbs; g.energyReadyObj = ready; g.inAbsorbZoneEff = zoneEffect; }
        return trap;
    }
}
