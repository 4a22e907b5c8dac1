using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>J49, the Tura boss: two rooks (ControllerTuraPattern) under ShahmatRulesBossTura.</summary>
public class TuraTests : EngineTest
{
    const int PlayerLayer = 8;
    const int EnemyLayer = 9;

    ShahmatRulesBossTura rules;

    [Fact]
    public void J49_Tura_rook_walks_its_waypoints_and_ends_its_moves_through_the_rules()
    {
        ControllerTuraPattern a = null, b = null;
        UnityHost.Build(() =>
        {
            Managers();
            a = Rook("RookA", new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 0, 4));
            b = Rook("RookB", new Vector3(10, 0, 0), new Vector3(10, 0, 4), new Vector3(14, 0, 4));
            Rules(a, b);
        });
        Begin(a, b);

        // First turn: only the first rook moves; arriving, it ends its move and the rules pause.
        UnityHost.Seconds(1.2f);
        Near(new Vector3(4, 0, 0), a.transform.position);
        Assert.Equal("stay", a.State.AIStatus);
        Near(new Vector3(10, 0, 0), b.transform.position);
        Assert.NotNull(GUIManager.Instance.bossHp);

        // After the pause the rules start the next turn: both rooks walk to their next waypoint.
        UnityHost.Seconds(1.5f);
        Near(new Vector3(4, 0, 4), a.transform.position);
        Near(new Vector3(10, 0, 4), b.transform.position);

        // A room reboot (DreamRoomManager.RebootRoom: each piece, then the rules) starts over.
        a.Reboot();
        b.Reboot();
        rules.RestartRoom();
        UnityHost.Frame();
        rules.StartZone();
        UnityHost.Seconds(1.2f);
        Near(new Vector3(4, 0, 0), a.transform.position);
        Near(new Vector3(10, 0, 0), b.transform.position);
        Assert.Equal(1000, rules.bossHP);
    }

    [Fact]
    public void J49_Tura_spike_hit_on_a_rook_reaches_the_boss_HP()
    {
        ControllerTuraPattern a = null, b = null;
        PeakForBoss peak = null;
        UnityHost.Build(() =>
        {
            Managers();
            a = Rook("RookA", new Vector3(0, 0, 0), new Vector3(8, 0, 0));
            b = Rook("RookB", new Vector3(0, 0, 10), new Vector3(8, 0, 10));
            Rules(a, b);

            var peakObj = new GameObject("Peak");
            peakObj.transform.position = new Vector3(4, 0, 0);
            peakObj.AddComponent<BoxCollider>().isTrigger = true;
            peak = peakObj.AddComponent<PeakForBoss>();
            peak.anima = peakObj.AddComponent<Animator>();
            peak.CollisionMask = 1 << EnemyLayer;
            peak.Damage = 100;
            peak.timeToStayON = 5;
        });
        Begin(a, b);

        // A hit on the pillar raises its spikes (ColonnaForTrap.TakeDamage); the spike clip arms them.
        peak.UseIt(true);
        UnityHost.AnimationEvent(peak.gameObject, "DoSomeAnimaEvent", "on");

        UnityHost.Seconds(2.2f);
        Assert.Equal(900, rules.bossHP);
        Assert.Equal(0.9f, GUIManager.Instance.bossHp.ForegroundSprite.localScale.x, 3);
        Assert.True(a.m_Animator.GetBool("IsGettingDemage"));
        Assert.False(a.isDead);
        Near(new Vector3(8, 0, 0), a.transform.position);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.05f, "expected " + expected + ", was " + actual);
    }

    /// <summary>Runs Start, plays the rooks' spawn clips, and starts the zone as EnterZoneTrigger does.</summary>
    void Begin(ControllerTuraPattern a, ControllerTuraPattern b)
    {
        GameManager.Instance.Camera = Object.FindObjectOfType<ProCamera2D>();
        UnityHost.Frame();
        UnityHost.AnimationEvent(a.m_Animator.gameObject, "spawned");
        UnityHost.AnimationEvent(b.m_Animator.gameObject, "spawned");
        rules.StartZone();
    }

    /// <summary>SoundManager, BetweenSceneData, GameManager, GUIManager with its boss bar, camera, player.</summary>
    static void Managers()
    {
        new GameObject("SoundManager").AddComponent<SoundManager>();
        new GameObject("BetweenSceneData").AddComponent<BetweenSceneData>();
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("Camera").AddComponent<ProCamera2D>();

        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var bar = Child(prefabs, "BossHp");
        bar.AddComponent<BossHp>().ForegroundSprite = Child(bar, "Foreground").transform;

        var gui = new GameObject("GUIManager").AddComponent<GUIManager>();
        gui.checkPointIcon = Child(gui.gameObject, "CheckPointIcon");
        gui.bossHp_obj = bar;

        var player = new GameObject("Player");
        player.layer = PlayerLayer;
        player.transform.position = new Vector3(0, 0, -20);
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        player.AddComponent<CharacterBehaviorState>();
        player.AddComponent<HealthPlayer>();
        var pc = player.AddComponent<PlayerCotroller>();
        pc.BehaviorParameters = player.AddComponent<CharacterBehaviorParameters>();
        pc.player_obj = Child(player, "Body");
        pc.player_obj.AddComponent<SpriteRenderer>();
        pc.m_Animator = pc.player_obj.AddComponent<Animator>();
        // PlayerCotroller reads the melee's button number each frame; the melee itself is idle here.
        pc._melee = pc.player_obj.AddComponent<CharacterMelee>();
        pc._melee.enabled = false;
        pc.dustParticles = Child(player, "Dust");
        pc.shadowRW = Child(player, "ShadowRW");
        pc.shadowDream = Child(player, "ShadowDream");
        pc.longlight = Child(player, "LongLight");
        pc.spotLight = Child(player, "SpotLight").AddComponent<SpriteRenderer>();
    }

    /// <summary>A rook as its prefab holds it: controller on the root, sprite with TuraMelee below, hit zone below that.</summary>
    static ControllerTuraPattern Rook(string name, Vector3 at, params Vector3[] points)
    {
        var go = new GameObject(name);
        go.layer = EnemyLayer;
        go.transform.position = at;
        go.AddComponent<AIState>();
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<CapsuleCollider>();
        go.AddComponent<Rigidbody>().isKinematic = true;
        var rook = go.AddComponent<ControllerTuraPattern>();
        rook.DefaultParameters = new EnemyParameters { Speed = 4 };

        var sprite = Child(go, "Sprite");
        rook.spriteRenderer = sprite.AddComponent<SpriteRenderer>();
        rook.m_Animator = sprite.AddComponent<Animator>();
        var melee = sprite.AddComponent<TuraMelee>();
        rook._EnemyMelee = melee;

        melee.MeleeColliderSmall = Child(sprite, "HitZone");
        melee.MeleeColliderSmall.AddComponent<BoxCollider>().isTrigger = true;
        melee.MeleeColliderSmall.AddComponent<TuraWeapon>().CollisionMask = 1 << PlayerLayer;
        melee.MeleeColliderSmall.SetActive(false);

        rook.waypoints = new Transform[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            var wp = new GameObject(name + "_wp" + i);
            wp.transform.position = points[i];
            rook.waypoints[i] = wp.transform;
        }
        return rook;
    }

    void Rules(params ControllerTuraPattern[] rooks)
    {
        rules = new GameObject("TuraRoom").AddComponent<ShahmatRulesBossTura>();
        rules.shahmatEnemy = new List<ShahmatController>(rooks);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
