using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level1 with its start room's enemy out of the way, and what the boss fights share.</summary>
public abstract class BossLevelTest : LevelTest
{
    /// <summary>The level's damage number prefab.</summary>
    protected readonly GameObject Number;

    protected BossLevelTest()
    {
        EnemyController enemy = Object.FindObjectOfType<EnemyController>();
        Number = enemy.GetComponent<HealthEnemy>().DamageNumber;
        enemy.gameObject.SetActive(false);
    }

    protected static void Tap(string key, int times)
    {
        for (int i = 0; i < times; i++)
        {
            UnityHost.Tap(key);
            UnityHost.Frames(2);
        }
    }

    /// <summary>The player steps up to the part, left of it, and hits it with X, 20 damage a hit.</summary>
    protected static void Attack(Component part, int hits)
    {
        // The knockback of the last blow fades first; then the player faces the part.
        Vector3 spot = part.transform.position - new Vector3(1, 0, 0);
        Player.transform.position = spot;
        UnityHost.Frames(20);
        HoldFor("d", 2);
        Player.transform.position = spot;
        // X, X chain into a two-hit combo; the next X starts another one.
        for (int i = 0; i < hits; i++)
        {
            UnityHost.Tap("mouse 0");
            UnityHost.Frames(i % 2 == 0 ? 12 : 40);
        }
    }

    /// <summary>A trigger the player walks into, as BossFinalZone is placed before a boss.</summary>
    protected static void Entry(BossControllerBase boss, Vector3 at)
    {
        var entry = Scenes.Obj<BossFinalZone>("BossFinalZone", null, at);
        Scenes.Box(entry.gameObject, new Vector3(20, 2, 2), true);
        entry.CollisionMask = Scenes.PlayerMask;
        entry.bossController = boss;
    }

    /// <summary>A boss's spawn zone, spawning nothing on its own timer.</summary>
    protected static ZoneWithSpawn Zone(Vector3 at)
    {
        var zone = Scenes.Obj<ZoneWithSpawn>("BossZone", null, at);
        Scenes.Box(zone.gameObject, new Vector3(20, 2, 12), true);
        zone.enemyes = new EnemyControllerBase[0];
        zone.Doors = new DoorBase[0];
        zone.spawnTime = 1000;
        return zone;
    }

    /// <summary>A hittable boss part on the enemy layer: animator, box and the given health.</summary>
    protected static T Part<T>(string name, Transform parent, Vector3 localPosition) where T : Component
    {
        GameObject go = Scenes.Obj(name, parent, localPosition, Scenes.EnemyLayer);
        go.AddComponent<Animator>();
        Scenes.Box(go, new Vector3(1.2f, 1, 1.2f), false).center = new Vector3(0, 0.5f, 0);
        return go.AddComponent<T>();
    }
}

/// <summary>The hands-and-head boss, its QTE screens and the QTE button.</summary>
public class BossTests : BossLevelTest
{
    BossController boss;
    ZoneWithSpawn zone;

    public BossTests()
    {
        UnityHost.Build(HandsBoss);
    }

    [Fact]
    public void BossFinalZone_starts_the_boss_three_won_QTEs_kill_it_and_open_the_exit()
    {
        // The player walks in: boss music, the first sweep, and the spawn zone is the room.
        Enter();
        Assert.Equal("mus_Boss", SoundManager.Instance.musicSource.clip.name);
        Assert.Equal("horisontalHands", boss.someState);
        Assert.Same(zone, Game.roomManager);

        // Phase 0: hits on a slamming hand open the boss QTE below 150. Its first press freezes the boss; winning kills that hand.
        Hand first = Slam();
        Attack(first, 2);
        Assert.True(GUIManager.Instance.QteScr == null);
        Attack(first, 1);
        Assert.Equal(140, boss.CurrentHealth);
        WinBossQte();
        Assert.Equal(0, boss.head.anima.speed);
        UnityHost.Seconds(1);
        Assert.False(first.gameObject.activeSelf);

        // Its death opens the door room (QTE_1); the door QTE, won or lost in 4 s, starts phase 1.
        Assert.NotNull(GUIManager.Instance.QteBigAnima);
        Assert.True(Player.BehaviorState.InDialogueZone);
        UnityHost.Seconds(4.5f);
        Assert.True(GUIManager.Instance.QteBigAnima == null);
        Assert.False(Game.ifQteGame);
        Assert.False(Player.BehaviorState.InDialogueZone);
        Assert.Equal(1, boss.head.anima.speed);

        // Phase 1: the other hand, below 90; won after its slam has ended, the QTE still kills it.
        Hand second = Slam();
        Assert.NotSame(first, second);
        Attack(second, 2);
        Assert.True(GUIManager.Instance.QteScr == null);
        Attack(second, 1);
        Until(() => !second.ifOneHit, 50);
        WinBossQte();
        UnityHost.Seconds(1);
        Assert.False(second.gameObject.activeSelf);

        // The golem room (QTE_2) ends with its clip. Phase 2: the head lasers, then stays exposed; its QTE opens at 0.
        UnityHost.AnimationEvent(GUIManager.Instance.QteBigAnima, "EndAnima");
        UnityHost.Seconds(0.5f);
        Assert.Equal("laser", boss.someState);
        Until(() => boss.head.GetComponent<BoxCollider>().enabled, 50);
        Attack(boss.head, 3);
        Assert.True(GUIManager.Instance.QteScr == null);
        Attack(boss.head, 1);
        Assert.Equal(0, boss.CurrentHealth);
        WinBossQte();
        UnityHost.Seconds(1);
        Assert.False(boss.head.gameObject.activeSelf);
        Assert.True(boss.doorToBossEnd.activeSelf);
    }

    [Fact]
    public void Lost_boss_QTE_heals_the_boss_30_and_a_later_hit_opens_it_again()
    {
        Enter();
        Hand hand = Slam();
        Attack(hand, 3);
        Qte qte = GUIManager.Instance.QteScr;
        UnityHost.AnimationEvent(qte.gameObject, "DoSomeAnimaEvent", "StartQteFromAnima");

        // In its range the QTE takes the button; stepping away before a press lets it go.
        Player.transform.position = qte.transform.position - new Vector3(0, 0, 2);
        UnityHost.Frame();
        Assert.Same(qte, Game.QteGame);
        Player.transform.position += new Vector3(0, 0, -4);
        UnityHost.Frame();
        Assert.False(Game.ifQteGame);

        // Its 2 s run out: +30 HP, the QTE closes, the hand's hit window shuts and it lives on.
        UnityHost.Seconds(2);
        Assert.Equal(170, boss.CurrentHealth);
        Assert.True(GUIManager.Instance.QteScr == null);
        Assert.False(hand.GetComponent<BoxCollider>().enabled);
        Assert.Equal(0, boss.fazaNum);

        hand = Slam();
        Attack(hand, 2);
        Assert.Equal(130, boss.CurrentHealth);
        Assert.NotNull(GUIManager.Instance.QteScr);
    }

    [Fact]
    public void Boss_QTE_won_on_its_last_frame_is_a_win_only()
    {
        Enter();
        // The 13th press lands on the frame the QTE's 2 s run out.
        Attack(Slam(), 3);
        WinBossQte(95);
        Assert.Equal(1, boss.fazaNum);
        Assert.Equal(140, boss.CurrentHealth);
    }

    [Fact]
    public void Slam_hit_box_hurts_the_player_once_and_knocks_them_back()
    {
        Enter();
        Until(() => boss.handL.ifOneHit || boss.handR.ifOneHit, 50);
        Hand hand = boss.handL.ifOneHit ? boss.handL : boss.handR;
        int health = Player._HealthPlayer.CurrentHealth;
        float z = Player.transform.position.z;
        Until(() => hand.GetComponent<BoxCollider>().enabled, 50);
        Assert.Equal(health - 10, Player._HealthPlayer.CurrentHealth);
        Assert.True(Player.transform.position.z < z - 1);
    }

    [Fact]
    public void Zone_spawns_a_minion_each_spawnTime_up_to_8_and_none_while_paused()
    {
        // The zone's inspector values, set before its Start.
        zone.spawnTime = 0.1f;
        zone.enemyesTypes = new GameObject[] { Scenes.MeleeEnemy(Scenes.Prefabs, Vector3.zero).gameObject };
        Enter();
        UnityHost.Seconds(1.2f);
        EnemyController[] minions = zone.GetComponentsInChildren<EnemyController>();
        Assert.Equal(8, minions.Length);
        Assert.Equal(8, zone.EnemyesNum);

        // A death frees a place for the next spawn.
        minions[0].GetComponent<HealthEnemy>().TakeDamage(100, 0.5f, 0, -1);
        Assert.Equal(7, zone.EnemyesNum);
        UnityHost.Seconds(0.2f);
        Assert.Equal(8, zone.EnemyesNum);

        // Paused (as the boss QTE's first press does) the minions stand still and none spawns.
        zone.PauseAllEnemyes();
        Assert.All(zone.enemyes, e => Assert.True(e.isPaused || e.isDead));
        minions[1].GetComponent<HealthEnemy>().TakeDamage(100, 0.5f, 0, -1);
        UnityHost.Seconds(0.5f);
        Assert.Equal(7, zone.EnemyesNum);
    }

    [Fact]
    public void Submit_through_InputController_fills_the_door_QTE_bar_and_the_win_reaches_the_boss()
    {
        // A hand killed through its QTE opens the door room (QTE_1) with its one-button screen.
        Enter();
        Attack(Slam(), 3);
        WinBossQte();
        Until(() => GUIManager.Instance.QteScr is QteOneBut, 2);
        var bar = (QteOneBut)GUIManager.Instance.QteScr;
        Tap("Submit", 1);
        Assert.Same(bar, Game.QteGame);
        Assert.Equal(4 - 2 * 4 / 60f, bar.barNum, 3);
        Assert.Equal(bar.barNum / 50, bar.ForegroundSprite.localScale.x, 3);

        // It drains 4 a second, what a press adds: a press a second never fills it. A knock each second at the next door point.
        UnityHost.Seconds(1.1f);
        Assert.Equal(0, bar.barNum, 3);
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Knock(Clone)"));
        Tap("Submit", 13);
        Assert.False(Game.ifQteGame);
        Assert.True(GUIManager.Instance.QteScr == null);
        UnityHost.Seconds(0.5f);
        Assert.True(GUIManager.Instance.QteBigAnima == null);
        Assert.Equal("toIdle", boss.someState);
    }

    // ------------------------------------------------------------------ helpers

    void Enter()
    {
        Player.transform.position = new Vector3(0, 0, 34);
        UnityHost.Frames(2);
    }

    /// <summary>Runs the boss until a living hand slams and opens its hit window.</summary>
    Hand Slam()
    {
        System.Func<Hand, bool> open = h => !h.isDead && h.ifOneHit && h.GetComponent<BoxCollider>().enabled;
        Until(() => open(boss.handL) || open(boss.handR), 50);
        return open(boss.handL) ? boss.handL : boss.handR;
    }

    /// <summary>The boss QTE's clip arms it; the player stands at it, waits the frames given and presses Submit.</summary>
    static void WinBossQte(int wait = 0)
    {
        Qte qte = GUIManager.Instance.QteScr;
        Assert.IsType<QteOneButBoss>(qte);
        UnityHost.AnimationEvent(qte.gameObject, "DoSomeAnimaEvent", "StartQteFromAnima");
        Player.transform.position = qte.transform.position - new Vector3(0, 0, 2);
        UnityHost.Frames(1 + wait);
        Tap("Submit", 13);
    }

    /// <summary>The boss room at z 40: spawn zone, entry trigger, boss with head and hands, its QTE prefabs.</summary>
    void HandsBoss()
    {
        zone = Zone(new Vector3(0, 0, 40));
        boss = Scenes.Obj<BossController>("Boss", zone.transform, new Vector3(0, 0, 4));
        boss.gameObject.AddComponent<BossState>();
        Entry(boss, new Vector3(0, 0, 34));

        boss.head = Striker<Head>("Head", new Vector3(0, 0, 2));
        boss.head.baseBoss = boss;
        boss.head.anima = boss.head.GetComponent<Animator>();
        boss.head.hitBox = boss.head.GetComponentInChildren<HitBox>();
        boss.head.lineMovePos = Scenes.Obj("HeadLineL", zone.transform, new Vector3(-5.5f, 0, 0)).transform;
        boss.head.lineMovePos2 = Scenes.Obj("HeadLineR", zone.transform, new Vector3(5.5f, 0, 0)).transform;
        boss.handL = Hand("HandL", -4, 1);
        boss.handR = Hand("HandR", 4, -1);

        var bossQte = Scenes.Prefab<QteOneButBoss>("BossQte");
        bossQte.anima = bossQte.gameObject.AddComponent<Animator>();
        boss.bossQte = bossQte.gameObject;
        boss.QTE_1 = QteRoom("QteDoorRoom");
        boss.QTE_2 = QteRoom("QteGolemRoom");
        boss.doorToBossEnd = Scenes.Obj("ExitDoor", zone.transform, new Vector3(0, 0, 6));
        boss.zoneWithSpawn = zone;
    }

    /// <summary>Head or hand: a boss part with BossHealth, its clips and a HitBox that strikes the player.</summary>
    T Striker<T>(string name, Vector3 localPosition) where T : Component
    {
        var health = Part<BossHealth>(name, boss.transform, localPosition);
        health.gameObject.AddComponent<BossHandClips>();
        health.bossBase = boss;
        health.DamageNumber = Number;
        health.ifUsable = true;

        var hitBox = Scenes.Obj<HitBox>("HitBox", health.transform);
        hitBox.boxCollider = Scenes.Box(hitBox.gameObject, new Vector3(1.5f, 1, 1.5f), true);
        hitBox.CollisionMask = Scenes.PlayerMask;
        hitBox.Damage = 10;
        return health.gameObject.AddComponent<T>();
    }

    Hand Hand(string name, float x, int toRight)
    {
        var hand = Striker<Hand>(name, new Vector3(x, 0, 0));
        hand.baseBoss = boss;
        hand.anima = hand.GetComponent<Animator>();
        hand.hitBox = hand.GetComponentInChildren<HitBox>();
        hand.toRight = toRight;
        hand.lineMovePos = Scenes.Obj(name + "Line", zone.transform, new Vector3(-8 * toRight, 0, 0)).transform;
        hand.Bomb = Scenes.Prefab("Bomb");
        hand.hitHorVfx = Scenes.Prefab("HitHorDust");
        hand.hitHorMoveVfx = Scenes.Prefab("MoveDust");
        hand.p_horHit = hand.p_hor = hand.transform;
        return hand;
    }

    /// <summary>A QTE room screen: its door QTE (a one-button screen with a bar) and the knocks at the door.</summary>
    static GameObject QteRoom(string name)
    {
        var room = Scenes.Prefab<QteRoomController>(name);
        room.gameObject.AddComponent<Animator>();
        var door = Scenes.Prefab<QteOneBut>(name + "DoorQte");
        door.ForegroundSprite = Scenes.Obj("Foreground", door.transform).transform;
        room.doorQte = door.gameObject;
        room.knock = Scenes.Prefab("Knock");
        room.pointsToKnock = new Transform[5];
        for (int i = 0; i < room.pointsToKnock.Length; i++)
        {
            room.pointsToKnock[i] = Scenes.Obj("KnockPoint" + i, room.transform, new Vector3(i, 0, 0)).transform;
        }
        return room.gameObject;
    }
}
