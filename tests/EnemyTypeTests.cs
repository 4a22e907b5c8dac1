using System;
using System.Linq;
using BindingsExample;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// The enemy types: each is spawned by a battle room's wave (the player stands in the
/// room's entry trigger), fights the player and dies of the player's swings (X is 20 in colour 2,
/// B 30 in colour 0), and the room's fight ends; the clips' events come from the watchers in
/// example/Clips.cs.
/// </summary>
public class EnemyTypeTests : EngineTest
{
    DreamRoomManager room, level;

    static int PlayerHp => Player._HealthPlayer.CurrentHealth;

    /// <summary>The fight is over: the room handed play back to the parent room.</summary>
    bool Over => GameManager.Instance.roomManager == level;

    // ------------------------------------------------------------------ bull

    [Fact]
    public void Bull_charges_through_the_player_into_the_wall_and_dies_of_hits_while_stunned()
    {
        BullEnemyController bull = null;
        Arena(new Vector3(-11, 0, 0), r => Scenes.Wave(r, bull = Bull(r.transform, new Vector3(8, 0, 0))));
        var frost = Scenes.Prefab<Buff>("Frost");
        frost.frostKoef = 0.5f;
        HazardTests.Trap<GroundGorelka>(Vector3.zero, new Vector3(2, 2, 2), g =>
        {
            g.CollisionMask = Scenes.EnemyMask;
            g.Damage = 1;
            g.buff = frost.gameObject;
        });

        // It winds up, runs over a frost floor (taking its burn and its frost buff) and over the player
        // standing by the left wall, and slams into the wall.
        Until(() => bull.State.AIStatus == "PrepareToRun");
        Until(() => bull.State.AIStatus == "Run");
        Until(() => bull.State.AIStatus == "WallStanned");
        Assert.Equal(85, PlayerHp);
        Assert.Equal(39, bull.GetComponent<HealthEnemy>().CurrentHealth);

        // Stunned, it falls to the player's X combo.
        UnityHost.Seconds(0.5f);
        HoldFor("a", 2);
        for (int i = 0; i < 2; i++)
        {
            UnityHost.Tap("mouse 0");
            UnityHost.Frames(12);
        }
        Assert.True(bull.isDead);
        Assert.True(Over);
    }

    [Fact]
    public void Bull_takes_a_critical_hit_whole_and_a_restart_puts_it_back_at_its_spawn_point()
    {
        BullEnemyController bull = null;
        Arena(new Vector3(-11, 0, 12), r => Scenes.Wave(r, bull = Bull(r.transform, new Vector3(8, 0, 0))));

        // Its run kills the weak player, who restarts on the checkpoint: the bull is back at its spawn.
        Player._HealthPlayer.CurrentHealth = 10;
        Player.transform.position = new Vector3(-11, 0, 0);
        Until(() => Game.isDead);
        UnityHost.Seconds(2);
        Press("Submit");
        Near(new Vector3(8, 0, 0), bull.transform.position);
        Player.transform.position = new Vector3(-11, 0, 0);

        // A critical X (this seed rolls one) comes doubled and negative (LorlabexWeapon): all 40.
        Until(() => bull.State.AIStatus == "WallStanned");
        UnityEngine.Random.InitState(29);
        Swing(bull);
        Assert.True(bull.isDead);
    }

    [Fact]
    public void Bull_that_passes_the_player_brakes_and_a_slow_wall_hit_leaves_it_unstunned()
    {
        BullEnemyController bull = null;
        Arena(new Vector3(-9, 0, 0), r => Scenes.Wave(r, bull = Bull(r.transform, new Vector3(8, 0, 0))));

        Until(() => bull.State.AIStatus == "Run");
        Until(() => bull.State.AIStatus == "Stopping");
        Until(() => bull.State.AIStatus != "Stopping");
        Assert.Equal("Waiting", bull.State.AIStatus);
        Swing(bull);
        Assert.Equal(40, bull.GetComponent<HealthEnemy>().CurrentHealth);
    }

    // ------------------------------------------------------------------ boomber

    [Fact]
    public void Boomber_throws_three_bombs_whose_blast_hurts_the_player_and_dies_of_hits()
    {
        BoomberController boomber = null;
        Arena(new Vector3(-6, 0, 0), r => Scenes.Wave(r, boomber = Boomber(r.transform, new Vector3(8, 0, 0))));

        Until(() => boomber.State.AIStatus == "GoToAttack");
        Until(() => boomber.State.AIStatus == "Attack");
        Until(() => boomber.State.ComboNum == 3);
        Until(() => boomber.State.AIStatus == "BackFromPlayer");
        Assert.Equal(90, PlayerHp);

        // Stepped up to, it jumps DistanceForFollow (5) straight away, where an X combo catches it.
        Vector3 from = boomber.transform.position;
        Player.transform.position = from - new Vector3(3, 0, 0);
        Until(() => boomber.State.ifTeleportIn);
        Near(from + new Vector3(5, 0, 0), boomber.transform.position);
        Swing(boomber, "XX");
        Assert.True(boomber.isDead);
        Assert.True(Over);
    }

    // ------------------------------------------------------------------ laser caster

    [Fact]
    public void Laser_caster_burns_the_player_with_its_beam_and_dies_of_hits()
    {
        LaserCasterController caster = null;
        Arena(new Vector3(-6, 0, 0), r => Scenes.Wave(r, caster = Laser(r.transform, new Vector3(8, 0, 0))));
        GameObject beam = ((LaserCasterMelee)caster._EnemyMelee).Magic;

        Until(() => caster.State.AIStatus == "Attack");
        Until(() => beam.activeSelf);
        Until(() => PlayerHp == 90);
        // The beam lasts LaserTime, then the caster backs off.
        Until(() => !beam.activeSelf);
        Assert.Equal("OutOfPlayer", caster.State.AIStatus);

        Swing(caster, "XX");
        Assert.True(caster.isDead);
        Assert.True(Over);
    }

    [Fact]
    public void Laser_caster_without_stamina_fires_on_the_rooms_laser_timer()
    {
        LaserCasterController caster = null;
        Arena(new Vector3(-6, 0, 0), r =>
        {
            Scenes.Wave(r, caster = Laser(r.transform, new Vector3(0, 0, 0)));
            caster.DefaultParameters.StaminaRegenSpeed = 0;
        });

        UnityHost.Seconds(4.5f);
        Assert.NotEqual("Attack", caster.State.AIStatus);
        Until(() => caster.State.AIStatus == "Attack", 1);
    }

    [Fact]
    public void Laser_caster_stunned_mid_beam_gives_its_next_beam_the_whole_LaserTime()
    {
        LaserCasterController caster = null;
        Arena(new Vector3(-6, 0, 0), r =>
        {
            Scenes.Wave(r, caster = Laser(r.transform, new Vector3(8, 0, 0)));
            caster.DefaultParameters.StaminaRegenSpeed = 2;
        });
        var melee = (LaserCasterMelee)caster._EnemyMelee;
        melee.LaserTime = 4;
        Until(() => melee.Magic.activeSelf);
        UnityHost.Seconds(0.2f);
        // A bomb going off beside it stuns it for a second, which ends the beam.
        HazardTests.Trap<TimerBomb>(caster.transform.position, new Vector3(2.5f, 2, 2.5f), b =>
        {
            b.CollisionMask = Scenes.EnemyMask;
            b.Damage = 1;
            b.ShockTime = 1;
            b.DemageTime = 0.2f;
            b.EndTimer = 0.5f;
        });
        Until(() => !melee.Magic.activeSelf, 0.2f);
        Until(() => melee.Magic.activeSelf, 3);
        int frames = 0;
        for (; melee.Magic.activeSelf && frames < 300; frames++) UnityHost.Frame();
        Assert.InRange(frames, 240, 250);
    }

    // ------------------------------------------------------------------ random-fly bomber

    [Fact]
    public void Random_fly_bomber_drops_a_bomb_that_hurts_the_player_and_dies_of_hits()
    {
        RandomFlyEnemy flyer = null;
        Arena(new Vector3(-6, 0, 0), r => Scenes.Wave(r, flyer = Flyer(r.transform, new Vector3(-5, 0, 0))));

        Until(() => flyer.State.IsSpawned);
        Until(() => PlayerHp == 90, 3);
        Assert.Equal("GoToAttack", flyer.State.AIStatus);
        Assert.True((flyer.transform.position - new Vector3(-5, 0, 0)).magnitude > 0.5f);

        Swing(flyer, "XX");
        Assert.True(flyer.isDead);
        Assert.True(Over);
    }

    // ------------------------------------------------------------------ jumping bomb

    [Fact]
    public void Jumping_bomb_wakes_on_its_territory_jumps_at_the_player_and_bursts_when_killed()
    {
        // A territory enemy lives in the parent room, uncounted; the player starts outside the battle room.
        FollovingBombJump bomb = null;
        Arena(new Vector3(0, 0, 12), r => bomb = JumpBomb(r.transform.parent, new Vector3(8, 0, 12)));

        UnityHost.Seconds(1);
        Assert.Equal("OnTerritory", bomb.State.AIStatus);
        Near(new Vector3(8, 0, 12), bomb.transform.position);

        UnityHost.Hold("d");
        Until(() => bomb.State.AIStatus == "GoToAttack");
        UnityHost.Release("d");

        // Mid-jump it is immortal; landed, it stands and takes hits.
        Until(() => bomb.State.ifImmortal);
        UnityHost.Tap("mouse 0");
        UnityHost.Frames(14);
        Assert.Equal(20, bomb.GetComponent<HealthEnemy>().CurrentHealth);
        Until(() => !bomb.State.ifImmortal && (bomb.transform.position - Player.transform.position).magnitude < 1);
        Swing(bomb);
        Assert.True(bomb.isDead);

        // Its fuse burns a second, then the blast hurts the player and the bomb is gone.
        Until(() => !bomb.gameObject.activeSelf, 1.2f);
        Until(() => PlayerHp == 80, 0.5f);
        Assert.Same(level, GameManager.Instance.roomManager);
    }

    [Fact]
    public void Jumping_bomb_goes_home_when_the_player_leaves_its_territory()
    {
        FollovingBombJump bomb = null;
        Arena(new Vector3(4, 0, 12), r => bomb = JumpBomb(r.transform.parent, new Vector3(8, 0, 12)));

        Until(() => bomb.State.AIStatus == "GoToAttack");
        Player.transform.position = new Vector3(-10, 0, 12);
        Until(() => bomb.State.AIStatus == "ToTerritory");
        Until(() => bomb.State.AIStatus == "OnTerritory", 5);
        Assert.True((bomb.transform.position - new Vector3(8, 0, 12)).magnitude < 0.5f);
    }

    // ------------------------------------------------------------------ gun turret

    [Fact]
    public void Gun_turret_shoots_the_player_and_the_fight_ends_without_it()
    {
        GunEnemy gun = null;
        EnemyController enemy = null;
        Arena(new Vector3(-6, 0, 0), r => Scenes.Wave(r, gun = Turret(r.transform, new Vector3(6, 0, 0)),
            enemy = Scenes.MeleeEnemy(r.transform, new Vector3(8, 0, 3))));

        Until(() => PlayerHp == 90, 3);
        Until(() => room.EnemyesNum == 1, 2);
        Until(() => enemy.State.IsSpawned);

        Swing(enemy, "XXX");
        Assert.True(Over);
        Assert.False(gun.gameObject.activeSelf);
        Assert.False(gun.isDead);
    }

    [Fact]
    public void Gun_turret_killed_by_poison_leaves_the_fight_going_and_fires_again_when_the_room_replays_after_a_restart()
    {
        GunEnemy gun = null;
        EnemyController enemy = null;
        Arena(new Vector3(0, 0, 12), r => Scenes.Wave(r, gun = Turret(r.transform, new Vector3(6, 0, 0)),
            enemy = Scenes.MeleeEnemy(r.transform, new Vector3(8, 0, 3))));
        // From the checkpoint the player steps into the room.
        Player.transform.position = new Vector3(-6, 0, 0);
        Until(() => room.EnemyesNum == 1, 2);
        Until(() => gun.State.IsSpawned && enemy.State.IsSpawned);

        GroundGorelka floor = PoisonFloor(gun, 50);
        UnityHost.Frames(2);
        Assert.True(gun.isDead);
        UnityEngine.Object.Destroy(floor.gameObject);
        Assert.Same(room, GameManager.Instance.roomManager);
        Assert.Equal(1, room.EnemyesNum);

        // The melee enemy kills the player, who restarts on the checkpoint and steps in again: the
        // room replays with its turret shooting.
        Player._HealthPlayer.CurrentHealth = 10;
        Until(() => Game.isDead, 8);
        UnityHost.Seconds(2);
        Press("Submit");
        Player.transform.position = new Vector3(-6, 0, 0);
        Until(() => PlayerHp == 90, 3);
        Assert.False(gun.isDead);
    }

    // ------------------------------------------------------------------ shield crab

    [Fact]
    public void Shield_crab_waits_for_its_wave_bites_the_player_and_dies_once_its_shield_breaks()
    {
        ShieldCrabController crab = null;
        Arena(new Vector3(0, 0, 12), r => Scenes.Wave(r, crab = Crab(r.transform, new Vector3(-4.8f, 0, 0))));
        var health = crab.GetComponent<HealthEnemy>();

        // Active but idle until the player walks into its room.
        UnityHost.Frames(30);
        Assert.Equal("IdleWait", crab.State.AIStatus);
        Player.transform.position = new Vector3(-6, 0, 0);
        UnityHost.Frame();
        Assert.Equal("Attack", crab.State.AIStatus);
        Until(() => PlayerHp == 90);

        // X hits glance off the shield; B hits break it and stun the crab, whose body then takes X.
        Swing(crab);
        Assert.Equal(40, health.CurrentHealth);
        Swing(crab, "B");
        Assert.True(crab.State.IsStanned);
        Swing(crab, "XX");
        Assert.True(crab.isDead);
        Assert.True(Over);
    }

    [Fact]
    public void Shield_crab_second_in_its_wave_wakes_after_its_delay()
    {
        ShieldCrabController crab = null;
        Arena(new Vector3(0, 0, 12), r => Scenes.Wave(r, Crab(r.transform, new Vector3(4.8f, 0, 0)), crab = Crab(r.transform, new Vector3(-4.8f, 0, 0))));
        Player.transform.position = new Vector3(0, 0, -3);
        Until(() => crab.State.AIStatus != "IdleWait", 2);
    }

    [Fact]
    public void Shield_crab_takes_poison_through_its_shield_which_returns_after_the_stun_with_a_counted_helper_and_the_crab_fights_on()
    {
        ShieldCrabController crab = null;
        Arena(new Vector3(-6, 0, 0), r => Scenes.Wave(r, crab = Crab(r.transform, new Vector3(8, 0, 0))));
        var health = crab.GetComponent<HealthEnemy>();

        Until(() => crab.State.IsSpawned);
        PoisonFloor(crab, 5);
        UnityHost.Seconds(0.6f);
        Assert.Equal(30, health.CurrentHealth);
        Assert.Equal(30, health.CurrentHealth_shield);

        Swing(crab, "B");
        UnityHost.Seconds(4.8f);
        Assert.Equal(1, room.EnemyesNum);
        UnityHost.Seconds(0.2f);
        Assert.Equal(30, health.CurrentHealth_shield);
        Assert.Equal(2, room.EnemyesNum);
        Assert.Single(crab.poolForEnemyes.GetComponentsInChildren<EnemyController>());

        // The crab gets up behind its shield, which an X hit glances off again, and bites at the player again.
        Until(() => !crab.State.IsStanned, 1);
        int hp = health.CurrentHealth;
        Swing(crab);
        Assert.Equal(hp, health.CurrentHealth);
        Until(() => crab.State.MeleeAttacking, 5);
    }

    [Fact]
    public void Shield_crab_keeps_its_speed_over_room_reboots_and_its_random_points_stay_around_their_center()
    {
        ShieldCrabController crab = null;
        Arena(new Vector3(-6, 0, 0), r => Scenes.Wave(r, crab = Crab(r.transform, new Vector3(8, 0, 0))));

        Assert.Equal(2f, crab.agent.speed);
        room.RebootRoom();
        room.RebootRoom();
        Assert.Equal(2f, crab.agent.speed);

        // Around a far center, as DestOutOfPlayer asks; around itself by the right wall, as GoToRandom asks.
        Assert.True(crab.RandomPoint(new Vector3(-8, 0, 0), 3, out Vector3 point));
        Assert.Equal(3f, (point - new Vector3(-8, 0, 0)).magnitude, 3);
        for (int i = 0; i < 20; i++)
        {
            Assert.True(crab.RandomPoint(crab.transform.position, 6, out point));
            Assert.InRange(point.x, -12f, 12f);
        }
    }

    // ------------------------------------------------------------------ seals

    [Fact]
    public void Seal_bites_the_player_stands_after_its_attack_then_comes_again_and_dies_of_hits()
    {
        SealEnemyController seal = null;
        Arena(new Vector3(-6, 0, 0), r => Scenes.Wave(r, seal = Seal<SealEnemyController>(r.transform, new Vector3(-2, 0, 0))));

        Until(() => seal.State.AIStatus == "Attack");
        Until(() => PlayerHp == 90);
        Until(() => seal.State.AIStatus == "BackFromPlayer");

        // The player steps away; the seal stands (at least half its go-around time), then comes again.
        Player.transform.position = new Vector3(-11, 0, 0);
        Vector3 held = seal.transform.position;
        UnityHost.Seconds(0.7f);
        Near(held, seal.transform.position);
        Until(() => seal.State.AIStatus == "GoToAttack");
        UnityHost.Seconds(0.5f);
        Assert.True(seal.transform.position.x < held.x - 0.5f);

        Swing(seal, "XX");
        Assert.True(seal.isDead);
        Assert.True(Over);
    }

    [Fact]
    public void Seal_line_slides_off_a_hit_bounces_off_the_wall_and_leaves_a_trail()
    {
        SealLineEnemyController seal = null;
        Arena(new Vector3(-6, 0, 0), r => Scenes.Wave(r, seal = Seal<SealLineEnemyController>(r.transform, new Vector3(10.5f, 0, 0))));
        Until(() => seal.State.IsSpawned);

        // An X from the left pushes it kickBackForce a frame, toward the right wall 1.25 away.
        Player.transform.position = new Vector3(9.5f, 0, 0);
        UnityHost.Tap("mouse 0");
        float furthest = 0;
        for (int i = 0; i < 26; i++)
        {
            UnityHost.Frame();
            furthest = Mathf.Max(furthest, seal.transform.position.x);
        }
        Assert.InRange(furthest, 11f, 11.75f);
        Assert.True(seal.transform.position.x < furthest - 0.3f);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<ChildRotator>(), t => t.name == "SealTrail(Clone)");
    }

    // ------------------------------------------------------------------ PopCorn and WaypointMove

    [Fact]
    public void PopCorn_wanders_near_home_hurts_the_player_on_it_and_dies_of_hits_while_a_walker_does_its_rounds()
    {
        PopCorn pop = null;
        WaypointMove walker = null;
        Arena(new Vector3(0, 0, 12), r =>
        {
            pop = PopCorn(r.transform.parent, new Vector3(-4, 0, 12));
            walker = Walker(r.transform.parent, new Vector3(6, 0, 12), new Vector3(4, 0, 12), new Vector3(10, 0, 12));
        });
        var agent = walker.GetComponent<NavMeshAgent>();

        // The walker faces its way, stops at a waypoint and stands there a while.
        UnityHost.Frames(10);
        Assert.Equal(Mathf.Sign(agent.velocity.x), Mathf.Sign(walker.transform.localScale.x));
        Until(() => agent.remainingDistance < 0.01f, 3);
        Vector3 stop = walker.transform.position;
        Assert.Contains(walker.Waypoints, w => (w.position - stop).magnitude < 0.1f);
        UnityHost.Seconds(0.3f);
        Near(stop, walker.transform.position);

        UnityHost.Seconds(6);
        Assert.InRange((pop.transform.position - new Vector3(-4, 0, 12)).magnitude, 0.2f, 3.1f);
        Until(() =>
        {
            Player.transform.position = pop.transform.position;
            return PlayerHp == 95;
        }, 1);
        Swing(pop, "XX");
        Assert.True(pop == null);
    }

    // ------------------------------------------------------------------ helpers

    /// <summary>A floor fire under the enemy whose buff poisons it for a second.</summary>
    static GroundGorelka PoisonFloor(Component enemy, int power)
    {
        var buff = Scenes.Prefab<Buff>("Poison");
        buff.poisonPower = power;
        buff.buffTimer = 1;
        return HazardTests.Trap<GroundGorelka>(enemy.transform.position, new Vector3(2, 2, 2), g =>
        {
            g.CollisionMask = Scenes.EnemyMask;
            g.buff = buff.gameObject;
        });
    }

    // ------------------------------------------------------------------ scene

    /// <summary>
    /// Level1's managers and player on a checkpoint, a parent room ("Level") and in it a battle room
    /// ("Room", 24 x 10 around the origin, walled on its four sides) whose entry trigger the player
    /// stands in unless placed outside it; fill adds the enemies.
    /// </summary>
    void Arena(Vector3 playerAt, Action<DreamRoomManager> fill)
    {
        UnityHost.RegisterScene("Arena", () =>
        {
            Scenes.NewPrefabHolder();
            Scenes.Managers(playerAt);
            Scenes.CheckPoint(playerAt);

            level = Scenes.Obj<DreamRoomManager>("Level");
            level.ifParentRoom = true;
            level.ifStartRoom = true;
            level.Waves = new EnemyWaves[0];
            level.Doors = new DoorBase[0];
            room = Scenes.Room("Room", level.transform, Vector3.zero, new Vector3(24, 2, 10));
            Scenes.Wall("WallL", room.transform, new Vector3(-12, 0, 0), new Vector3(0.5f, 2, 10));
            Scenes.Wall("WallR", room.transform, new Vector3(12, 0, 0), new Vector3(0.5f, 2, 10));
            Scenes.Wall("WallB", room.transform, new Vector3(0, 0, -5), new Vector3(24, 2, 0.5f));
            Scenes.Wall("WallF", room.transform, new Vector3(0, 0, 5), new Vector3(24, 2, 0.5f));
            fill(room);
        });
        UnityHost.LoadScene("Arena");
        UnityHost.Frames(2);
        // B needs the second weapon.
        Game.weaponsToUse = 2;
    }

    // ------------------------------------------------------------------ builders

    /// <summary>
    /// The shape the enemy prefabs share (as Scenes.MeleeEnemy): the body on layer 9 with collider,
    /// agent, state, health and controller, and the animated child with animator, sprite, clip
    /// events and melee.
    /// </summary>
    static C Enemy<C, S, H, M, K>(string name, Transform parent, Vector3 at, int hp, EnemyParameters parameters, bool boxBody = false)
        where C : EnemyControllerBase where S : AIState where H : HealthEnemy where M : EnemyMeleeBase where K : ClipEvents
    {
        GameObject root = Scenes.Obj(name, parent, at, Scenes.EnemyLayer);
        if (boxBody) Scenes.Box(root, new Vector3(1.5f, 1.5f, 1), false).center = new Vector3(0, 0.75f, 0);
        else root.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        root.AddComponent<NavMeshAgent>();
        S state = root.AddComponent<S>();
        H health = root.AddComponent<H>();
        health.CurrentHealth = hp;
        health.DamageNumber = Scenes.DamageNumberPrefab();
        C enemy = root.AddComponent<C>();
        enemy.State = state;
        enemy.DefaultParameters = parameters;
        enemy.CollisionWallMask = Scenes.WallMask;

        GameObject animated = Scenes.Obj("anim", root.transform, new Vector3(0, 0.5f, 0), Scenes.EnemyLayer);
        enemy.m_Animator = animated.AddComponent<Animator>();
        enemy.spriteRenderer = animated.AddComponent<SpriteRenderer>();
        animated.AddComponent<TestScript>();
        animated.AddComponent<K>();
        enemy._EnemyMelee = animated.AddComponent<M>();
        return enemy;
    }

    /// <summary>The bull charges on a box body; its run collider hurts on the way.</summary>
    static BullEnemyController Bull(Transform parent, Vector3 at)
    {
        var bull = Enemy<BullEnemyController, AIStateBull, BullHealthEnemy, BullEnemyMelee, EnemyClips>("Bull", parent, at, 40,
            new EnemyParameters { Speed = 3, DistanceToAttack = 1.5f, PrepareToAttackTimer = 0.3f, StaminaRegenSpeed = 1 }, true);
        EnemyWeapon horns = Scenes.EnemyWeapon("Horns", bull._EnemyMelee.transform, bull.gameObject, 10, 0.8f);
        horns.DustEffect = Scenes.Effect("HornsDust");
        ((BullEnemyMelee)bull._EnemyMelee).MeleeColliderSmall = horns.gameObject;
        bull.RunCollider = Scenes.EnemyWeapon("Run", bull._EnemyMelee.transform, bull.gameObject, 15, 0).gameObject;
        return bull;
    }

    /// <summary>The boomber throws harpoon bombs that burst into a blast.</summary>
    static BoomberController Boomber(Transform parent, Vector3 at)
    {
        var boomber = Enemy<BoomberController, AIState, HealthEnemy, BoomberMelee, BoomberClips>("Boomber", parent, at, 40,
            new EnemyParameters { Speed = 2, DistanceToAttack = 7, PrepareToAttackTimer = 0.3f, DistanceForFollow = 5 });
        var melee = (BoomberMelee)boomber._EnemyMelee;
        melee.MagicPrepare = Scenes.Effect("BombAim");
        var bomb = Scenes.Prefab<GarpunBomb>("Bomb");
        bomb.gameObject.AddComponent<Rigidbody>();
        bomb._anima = bomb.gameObject.AddComponent<Animator>();
        bomb.speed = 6;
        bomb.lifeTime = 1;
        bomb.BoomObj = Blast("BombBlast", 10);
        melee.Magic = bomb.gameObject;
        return boomber;
    }

    /// <summary>The laser caster; its beam (ten units along x until aimed) sits on the unmirrored body.</summary>
    static LaserCasterController Laser(Transform parent, Vector3 at)
    {
        var caster = Enemy<LaserCasterController, AIState, HealthEnemy, LaserCasterMelee, LaserCasterClips>("LaserCaster", parent, at, 40,
            new EnemyParameters { Speed = 2, DistanceToAttack = 8, PrepareToAttackTimer = 0.3f });
        var melee = (LaserCasterMelee)caster._EnemyMelee;
        melee.MagicPrepare = Scenes.Effect("LaserAim");
        melee.LaserTime = 1;
        GameObject beam = Scenes.Obj("Beam", caster.transform, new Vector3(0, 0.5f, 0), Scenes.EnemyLayer);
        Scenes.Box(beam, new Vector3(10, 1, 0.6f), true).center = new Vector3(5, 0, 0);
        var weapon = beam.AddComponent<LaserWeapon>();
        weapon.CollisionMask = Scenes.PlayerMask;
        weapon.CollisionWallMask = Scenes.WallMask;
        weapon.Damage = 10;
        weapon.Owner = caster.gameObject;
        weapon.ShockTime = 0.3f;
        weapon.KnockBackForce = 0.2f;
        melee.Magic = beam;
        return caster;
    }

    /// <summary>The random-fly bomber drops a timed blast below itself.</summary>
    static RandomFlyEnemy Flyer(Transform parent, Vector3 at)
    {
        var flyer = Enemy<RandomFlyEnemy, AIStateRandomFly, HealthEnemy, RandomFlyMelee, EnemyClips>("Flyer", parent, at, 40,
            new EnemyParameters { Speed = 0.5f });
        flyer.FireTime = 1.5f;
        ((RandomFlyMelee)flyer._EnemyMelee).Bomb = Blast("FlyerBomb", 10, 0.5f);
        return flyer;
    }

    /// <summary>The jumping bomb with its territory; it bursts when it dies.</summary>
    static FollovingBombJump JumpBomb(Transform parent, Vector3 at)
    {
        var bomb = Enemy<FollovingBombJump, AIStateFollovingBombJump, HealthEnemy, FollovingBombMeleeJump, JumpBombClips>("JumpBomb", parent, at, 20,
            new EnemyParameters { Speed = 4 });
        var territory = bomb.gameObject.AddComponent<EnemyTerritory>();
        territory.distanceBase = 8;
        territory.distanceTar = 5;
        var melee = (FollovingBombMeleeJump)bomb._EnemyMelee;
        melee.Bomb = Blast("JumpBombBlast", 20);
        melee.jumpSpawnObj = Scenes.Effect("JumpDust");
        return bomb;
    }

    /// <summary>The gun turret shoots bullets at the player; it stands still and is not counted.</summary>
    static GunEnemy Turret(Transform parent, Vector3 at)
    {
        var gun = Enemy<GunEnemy, AIState, HealthEnemy, EnemyMelee, EnemyClips>("Turret", parent, at, 40, new EnemyParameters());
        ((EnemyMelee)gun._EnemyMelee).MeleeColliderSmall = Scenes.Obj("weapon", gun._EnemyMelee.transform);
        gun.fireTime = 1;
        gun.ifFireToPlayer = true;
        gun.distanceToAttack = 15;
        var bullet = Scenes.Prefab<Bullet>("Bullet");
        Scenes.Box(bullet.gameObject, new Vector3(0.4f, 2, 0.4f), true);
        bullet.CollisionMask = Scenes.PlayerMask;
        bullet.CollisionWallMask = Scenes.WallMask;
        bullet.speed = 0.2f;
        gun.bullet = bullet.gameObject;
        return gun;
    }

    /// <summary>The shield crab; its shield breaks under colour-0 hits.</summary>
    static ShieldCrabController Crab(Transform parent, Vector3 at)
    {
        var crab = Enemy<ShieldCrabController, AIState, HealthEnemy, EnemyMelee, EnemyClips>("Crab", parent, at, 40,
            new EnemyParameters { Speed = 0.5f, DistanceToAttack = 1.2f, PrepareToAttackTimer = 0.3f });
        crab.GetComponent<HealthEnemy>().CurrentHealth_shield = 30;
        ((EnemyMelee)crab._EnemyMelee).MeleeColliderSmall = Scenes.EnemyWeapon("Claws", crab._EnemyMelee.transform, crab.gameObject, 10, 0.8f).gameObject;
        crab.poolForEnemyes = Scenes.Obj("CrabPool", parent);
        crab.jumpSpawnObj = Scenes.Effect("CrabDust");
        crab.ShieldUpSpawnObj = Scenes.MeleeEnemy(Scenes.Prefabs, Vector3.zero).gameObject;
        return crab;
    }

    /// <summary>A seal, a melee enemy that holds still between attacks.</summary>
    static C Seal<C>(Transform parent, Vector3 at) where C : EnemyController
    {
        var seal = Enemy<C, AIState, HealthEnemy, EnemyMelee, EnemyClips>(typeof(C).Name, parent, at, 40,
            new EnemyParameters { Speed = 2, DistanceToAttack = 1.2f, PrepareToAttackTimer = 0.3f, GoAroundTimer = 2 });
        ((EnemyMelee)seal._EnemyMelee).MeleeColliderSmall = Scenes.EnemyWeapon("Tusks", seal._EnemyMelee.transform, seal.gameObject, 10, 0.8f).gameObject;
        if (seal is SealLineEnemyController line)
        {
            line.weaponTale = Scenes.Effect("SealTrail");
            line.kickBackForce = 0.3f;
        }
        return seal;
    }

    /// <summary>A popcorn hazard, hit like a prop (HitObject) on the enemies' layer.</summary>
    static PopCorn PopCorn(Transform parent, Vector3 at)
    {
        var pop = Scenes.Obj<PopCorn>("PopCorn", parent, at, Scenes.EnemyLayer);
        pop.gameObject.AddComponent<CapsuleCollider>();
        pop.anima = pop.gameObject.AddComponent<Animator>();
        pop.CollisionWallMask = Scenes.WallMask;
        pop.CurrentHealth = 40;
        pop.Damage = 5;
        return pop;
    }

    /// <summary>A creature walking between waypoints.</summary>
    static WaypointMove Walker(Transform parent, Vector3 at, params Vector3[] points)
    {
        var walker = Scenes.Obj<WaypointMove>("Walker", parent, at);
        walker.gameObject.AddComponent<NavMeshAgent>().speed = 2;
        walker.stayTimer = 0.5f;
        walker.Waypoints = points.Select(p => Scenes.Obj("Waypoint", parent, p).transform).ToArray();
        return walker;
    }

    /// <summary>A timed blast (TimerBomb) that hurts the player inside it.</summary>
    static GameObject Blast(string name, int damage, float delay = 0)
    {
        var blast = Scenes.Prefab<TimerBomb>(name);
        Scenes.Box(blast.gameObject, new Vector3(2.5f, 2, 2.5f), true);
        blast.CollisionMask = Scenes.PlayerMask;
        blast.Damage = damage;
        blast.BoomTimer = delay;
        blast.DemageTime = 0.2f;
        blast.EndTimer = delay + 0.5f;
        return blast.gameObject;
    }
}
