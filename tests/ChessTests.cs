using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>The chess room (ShahmatRules with a king and a queen) and the Tura boss's two rooks.</summary>
public class ChessTests : BossLevelTest
{
    DreamRoomManager room;

    [Fact]
    public void King_and_queen_take_turns_in_the_chess_room_and_killing_both_clears_it()
    {
        ControllerKing king = null;
        ControllerQueen queen = null;
        UnityHost.Build(() =>
        {
            room = ChessRoom<ShahmatRules>("ChessRoom");
            Scenes.Wall("Wall", room.transform, new Vector3(0, 0, -5), new Vector3(14, 2, 0.5f));
            king = Piece<ControllerKing, KingMelee>("King", new Vector3(-3, 0, 2));
            ((KingMelee)king._EnemyMelee).jumpSpawnObj = Scenes.Prefab("KingBomb");
            queen = Piece<ControllerQueen, QueenMelee>("Queen", new Vector3(3, 0, 2));
            var melee = (QueenMelee)queen._EnemyMelee;
            melee.Magic = Scenes.Obj("Laser", melee.transform);
            melee.Magic.AddComponent<LaserWeapon>().CollisionMask = Scenes.PlayerMask;
            melee.MagicPrepare = Scenes.Prefab("LaserWarning");
            Scenes.Wave(room, king, queen);
        });
        Walk(new Vector3(0, 0, 37));
        UnityHost.AnimationEvent(king.m_Animator.gameObject, "spawned");
        UnityHost.AnimationEvent(queen.m_Animator.gameObject, "spawned");

        // The king, first in the room, charges where the player stands until the wall stops it, drops its bomb and ends its turn.
        Assert.Equal("attack", king.State.AIStatus);
        Assert.Equal("none", queen.State.AIStatus);
        UnityHost.Seconds(1.1f);
        Assert.InRange(king.transform.position.z, 35.25f, 36.5f);
        Assert.NotNull(GameObject.Find("KingBomb(Clone)"));
        Assert.Equal("stay", king.State.AIStatus);

        // Half a second later the queen dashes; meanwhile the player kills the king.
        UnityHost.Seconds(0.55f);
        Assert.Equal("attack", queen.State.AIStatus);
        Attack(king, 1);
        Assert.True(king.isDead);

        // The queen's laser: a warning, then the beam from its clip; after two seconds the turn is the queen's again.
        Until(() => queen.State.AIStatus == "laser");
        Assert.NotNull(GameObject.Find("LaserWarning(Clone)"));
        UnityHost.AnimationEvent(queen.m_Animator.gameObject, "HitStartEvent");
        Assert.True(((QueenMelee)queen._EnemyMelee).Magic.activeSelf);
        Until(() => queen.State.AIStatus == "stay");
        UnityHost.Seconds(0.55f);
        Assert.Equal("attack", queen.State.AIStatus);
        Assert.Equal("none", king.State.AIStatus);

        // Killing the queen in its laser clears the room: play goes back to the parent room.
        Until(() => queen.State.AIStatus == "laser");
        Attack(queen, 1);
        Assert.True(queen.isDead);
        Assert.Same(Game.parentRoomManager, Game.roomManager);
    }

    [Fact]
    public void Tura_rooks_walk_their_waypoints_first_one_then_both_each_turn()
    {
        ControllerTuraPattern a = null, b = null;
        ShahmatRulesBossTura rules = null;
        UnityHost.Build(() => rules = Tura(out a, out b));
        Walk(new Vector3(0, 0, 37));

        // First turn: only the first rook moves, with its hit zone on; arriving, it ends the turn.
        Assert.True(a._EnemyMelee.GetComponent<TuraMelee>().MeleeColliderSmall.activeSelf);
        UnityHost.Seconds(1.6f);
        Near(new Vector3(-4, 0, 40), a.transform.position);
        Assert.Equal("stay", a.State.AIStatus);
        Near(new Vector3(6, 0, 36), b.transform.position);
        Assert.NotNull(GUIManager.Instance.bossHp);

        // After the pause both rooks walk to their next waypoint.
        UnityHost.Seconds(1.6f);
        Near(new Vector3(-4, 0, 44), a.transform.position);
        Near(new Vector3(6, 0, 40), b.transform.position);
    }

    [Fact]
    public void Tura_two_rook_turn_ends_when_the_rook_with_the_longer_walk_arrives()
    {
        ControllerTuraPattern a = null, b = null;
        UnityHost.Build(() =>
        {
            Tura(out a, out b);
            b.waypoints[0].position = new Vector3(6, 0, 46);
        });
        Walk(new Vector3(0, 0, 37));

        // Second turn: the first rook arrives a second in, the other walks 2.5 s; the first waits for it.
        UnityHost.Seconds(4.3f);
        Near(new Vector3(-4, 0, 44), a.transform.position);
        Assert.Equal("move", b.State.AIStatus);
        UnityHost.Seconds(1.9f);
        Near(new Vector3(-4, 0, 40), a.transform.position);
        Near(new Vector3(6, 0, 44), b.transform.position);
    }

    [Fact]
    public void Tura_spikes_take_the_shared_boss_HP_and_a_restart_brings_back_the_rook_removed_at_500_HP()
    {
        ControllerTuraPattern a = null, b = null;
        ShahmatRulesBossTura rules = null;
        ColonnaForTrap pillar = null;
        UnityHost.Build(() =>
        {
            rules = Tura(out a, out b);
            pillar = Pillar(Spike(new Vector3(-4, 0, 40), 250));
        });
        Walk(new Vector3(0, 0, 37));

        // The player strikes the pillar: it raises the spikes where the first rook stops, and the spike clip arms them.
        Strike(pillar);
        Until(() => rules.bossHP < 1000, 2);
        Assert.Equal(750, rules.bossHP);
        Assert.Equal(0.75f, GUIManager.Instance.bossHp.ForegroundSprite.localScale.x, 3);
        Assert.True(a.m_Animator.GetBool("IsGettingDemage"));
        Assert.False(a.isDead);

        // Back on them two turns later, at 500 HP, that rook dies; the other waits, and goes mad once the death has played.
        Until(() => a.isDead, 4);
        Assert.Equal(500, rules.bossHP);
        Assert.Equal("stay", b.State.AIStatus);
        UnityHost.Seconds(2.3f);
        Assert.Equal(8, b.agent.speed);

        // Its blow kills the player, who restarts: the room reboots; walking back in, the fight starts over with both rooks.
        Player._HealthPlayer.CurrentHealth = 10;
        Walk(b.transform.position);
        Until(() => Game.isDead, 1);
        UnityHost.Seconds(2);
        Press("Submit");
        Walk(new Vector3(0, 0, 37));
        UnityHost.Seconds(3.3f);
        Assert.False(a.isDead);
        Assert.Equal(1000, rules.bossHP);
        Near(new Vector3(-4, 0, 44), a.transform.position);
        Near(new Vector3(6, 0, 40), b.transform.position);
    }

    [Fact]
    public void Tura_at_0_HP_dies_for_good_and_the_room_clears()
    {
        ControllerTuraPattern a = null, b = null;
        ShahmatRulesBossTura rules = null;
        ColonnaForTrap pillar = null;
        UnityHost.Build(() =>
        {
            rules = Tura(out a, out b);
            pillar = Pillar(Spike(new Vector3(-4, 0, 40), 500), Spike(new Vector3(6, 0, 40), 500));
        });
        Walk(new Vector3(0, 0, 37));

        // Spikes of 500 where the first rook stops and where the other walks when mad: the first takes one, the next ends the boss.
        Strike(pillar);
        Until(() => b.isDead, 5);
        Assert.True(a.isDead);
        Assert.Equal(0, rules.bossHP);
        UnityHost.Frame();
        Assert.True(GUIManager.Instance.bossHp == null);
        Assert.Same(Game.parentRoomManager, Game.roomManager);
    }

    // ------------------------------------------------------------------ scenes

    static void Walk(Vector3 to)
    {
        Player.transform.position = to;
        UnityHost.Frames(2);
    }

    /// <summary>A battle room at z 40 in the level, with the rules on it.</summary>
    static DreamRoomManager ChessRoom<T>(string name) where T : ShahmatRules
    {
        DreamRoomManager chess = Scenes.Room(name, GameObject.Find("Level").transform, new Vector3(0, 0, 40), new Vector3(14, 2, 10));
        chess.gameObject.AddComponent<T>().shahmatEnemy = new List<ShahmatController>();
        return chess;
    }

    /// <summary>A chess piece as its prefab holds it: controller and agent on the root, the animated child with its melee.</summary>
    T Piece<T, TMelee>(string name, Vector3 localPosition) where T : ShahmatController where TMelee : EnemyMeleeBase
    {
        GameObject root = Scenes.Obj(name, room.transform, localPosition, Scenes.EnemyLayer);
        root.AddComponent<CapsuleCollider>().center = new Vector3(0, 0.5f, 0);
        root.AddComponent<NavMeshAgent>();
        root.AddComponent<AIState>();
        var health = root.AddComponent<HealthEnemy>();
        health.CurrentHealth = 20;
        health.DamageNumber = Number;
        var piece = root.AddComponent<T>();
        piece.DefaultParameters = new EnemyParameters { Speed = 4 };
        piece.CollisionWallMask = Scenes.WallMask;

        GameObject anim = Scenes.Obj("anim", root.transform, Vector3.zero, Scenes.EnemyLayer);
        piece.m_Animator = anim.AddComponent<Animator>();
        piece.spriteRenderer = anim.AddComponent<SpriteRenderer>();
        anim.AddComponent<TestScript>();
        piece._EnemyMelee = anim.AddComponent<TMelee>();
        return piece;
    }

    /// <summary>The Tura room: two rooks from (-10, 40) and (6, 36), with their waypoints (-4, 40) then (-4, 44) and (6, 40) then (6, 44).</summary>
    ShahmatRulesBossTura Tura(out ControllerTuraPattern a, out ControllerTuraPattern b)
    {
        room = ChessRoom<ShahmatRulesBossTura>("TuraRoom");
        a = Rook("RookA", new Vector3(-10, 0, 0), new Vector3(-4, 0, 40), new Vector3(-4, 0, 44));
        b = Rook("RookB", new Vector3(6, 0, -4), new Vector3(6, 0, 40), new Vector3(6, 0, 44));
        Scenes.Wave(room, a, b);
        var rules = room.GetComponent<ShahmatRulesBossTura>();
        rules.shahmatEnemy.AddRange(new[] { a, b });
        return rules;
    }

    /// <summary>A rook: controller on the root, sprite with TuraMelee below, its hit zone below that.</summary>
    ControllerTuraPattern Rook(string name, Vector3 localPosition, params Vector3[] points)
    {
        GameObject root = Scenes.Obj(name, room.transform, localPosition, Scenes.EnemyLayer);
        root.AddComponent<AIState>();
        root.AddComponent<NavMeshAgent>();
        root.AddComponent<CapsuleCollider>();
        root.AddComponent<Rigidbody>().isKinematic = true;
        var rook = root.AddComponent<ControllerTuraPattern>();
        rook.DefaultParameters = new EnemyParameters { Speed = 4 };

        GameObject sprite = Scenes.Obj("Sprite", root.transform);
        rook.spriteRenderer = sprite.AddComponent<SpriteRenderer>();
        rook.m_Animator = sprite.AddComponent<Animator>();
        var melee = sprite.AddComponent<TuraMelee>();
        rook._EnemyMelee = melee;
        melee.MeleeColliderSmall = Scenes.Obj("HitZone", sprite.transform);
        Scenes.Box(melee.MeleeColliderSmall, Vector3.one, true);
        var weapon = melee.MeleeColliderSmall.AddComponent<TuraWeapon>();
        weapon.CollisionMask = Scenes.PlayerMask;
        weapon.Damage = 20;
        melee.MeleeColliderSmall.SetActive(false);

        rook.waypoints = points.Select(p => Scenes.Obj(name + "Waypoint", null, p).transform).ToArray();
        return rook;
    }

    /// <summary>A usable ColonnaForTrap pillar right of the entry, raising the spikes.</summary>
    static ColonnaForTrap Pillar(params PeakForBoss[] spikes)
    {
        GameObject go = Scenes.Obj("TrapPillar", null, new Vector3(2, 0, 37), Scenes.WallLayer);
        go.AddComponent<CapsuleCollider>();
        go.AddComponent<NavMeshObstacle>();
        var pillar = go.AddComponent<ColonnaForTrap>();
        pillar.anima = go.AddComponent<Animator>();
        pillar.ifUsable = true;
        pillar.targets = spikes;
        return pillar;
    }

    /// <summary>One X swing at the pillar; the clip of each spike raised (ifOpen) arms it.</summary>
    static void Strike(ColonnaForTrap pillar)
    {
        Attack(pillar, 1);
        foreach (PeakForBoss spike in pillar.targets.Where(p => p.anima.GetBool("ifOpen"))) UnityHost.AnimationEvent(spike.gameObject, "DoSomeAnimaEvent", "on");
    }

    static PeakForBoss Spike(Vector3 at, int damage)
    {
        GameObject go = Scenes.Obj("Peak", null, at);
        Scenes.Box(go, Vector3.one, true);
        var peak = go.AddComponent<PeakForBoss>();
        peak.anima = go.AddComponent<Animator>();
        peak.CollisionMask = Scenes.EnemyMask;
        peak.Damage = damage;
        peak.timeToStayON = 5;
        return peak;
    }
}
