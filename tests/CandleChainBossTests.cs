using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>The baby boss and its candles, and GoldTron and its chains.</summary>
public class CandleChainBossTests : BossLevelTest
{
    BossBabyController baby;
    Candle[] candles;
    GoldTronController tron;
    ChainHealth[] chains;

    [Fact]
    public void Putting_out_candles_makes_the_baby_boss_fall_cry_and_scream_them_alight_and_at_0_HP_it_dies()
    {
        UnityHost.Build(BabyBoss);
        baby.CurrentHealth = 60;
        UnityHost.Frame();
        Assert.Equal("idle", baby.someState);
        Assert.True(baby.GetComponent<NavMeshAgent>().hasPath);

        // An X hit (colour 2) puts out the three candles in reach: 3 of 6 stay lit, below (6/3)*2.
        Attack(candles[0], 1);
        Assert.Equal(3, candles.Count(c => c.ifOn));
        Assert.False(candles[0].animaLight.gameObject.activeSelf);
        UnityHost.Seconds(1.05f);
        Assert.Equal("fall", baby.someState);
        Assert.False(baby.GetComponent<NavMeshAgent>().hasPath);
        Assert.True(baby.m_Animator.GetBool("ifFall"));

        // Each stage lasts its time; the dark candles do not make it fall again meanwhile.
        UnityHost.Seconds(1.05f);
        Assert.Equal("cry", baby.someState);
        Assert.NotNull(GameObject.Find("Scream(Clone)"));
        UnityHost.Seconds(1.05f);
        Assert.Equal("preScream", baby.someState);
        UnityHost.Seconds(1.05f);
        Assert.Equal("scream", baby.someState);
        Assert.All(candles, c => Assert.True(c.ifOn));
        Assert.NotNull(GameObject.Find("ScreamBoom(Clone)"));
        UnityHost.Seconds(1.05f);
        Assert.Equal("idle", baby.someState);
        Assert.True(baby.GetComponent<NavMeshAgent>().hasPath);

        // Two hits while it lies (60 -> 20) and one as it screams: it dies, and candles put out
        // again no longer make it fall.
        Attack(candles[0], 1);
        Until(() => baby.someState == "fall");
        Attack(baby, 2);
        Until(() => baby.someState == "scream");
        Attack(baby, 1);
        Assert.Equal("dead", baby.someState);
        Assert.True(baby.m_Animator.GetBool("ifDead"));
        Assert.False(baby.bossHeath.ifUsable);
        Attack(candles[0], 1);
        UnityHost.Seconds(2.1f);
        Assert.Equal("dead", baby.someState);
    }

    [Fact]
    public void Candles_go_out_on_X_light_on_B_and_4_of_6_lit_keep_the_baby_up()
    {
        UnityHost.Build(BabyBoss);
        UnityHost.Frame();
        // X (colour 2) puts out a candle, Y (colour 1) does nothing: 4 of 6 stay lit.
        Attack(candles[3], 1);
        Attack(candles[4], 1);
        Swing(candles[5], "Y");
        Assert.Equal(4, candles.Count(c => c.ifOn));
        UnityHost.Seconds(2.1f);
        Assert.Equal("idle", baby.someState);

        // B (colour 0), with a second weapon, lights it again.
        Game.weaponsToUse = 2;
        Swing(candles[3], "B");
        Assert.True(candles[3].ifOn);
        Assert.True(candles[3].animaLight.gameObject.activeSelf);
    }

    [Fact]
    public void BossBaby_health_takes_hits_until_its_HP_is_gone()
    {
        UnityHost.Build(BabyBoss);
        var part = Part<BossBaby_health>("Shield", null, new Vector3(-6, 0, 40));
        part.DamageNumber = Number;
        part.bossBase = baby;
        part.maxHP = 50;
        part.ifUsable = true;
        UnityHost.Frame();

        // X hits of 20: the third empties it.
        Attack(part, 2);
        Assert.True(part.ifUsable);
        Attack(part, 1);
        Assert.False(part.ifUsable);
    }

    [Fact]
    public void Breaking_all_chains_drops_GoldTron_and_after_getting_up_it_falls_again()
    {
        UnityHost.Build(GoldTron);
        Player.transform.position = new Vector3(0, 0, 34);
        UnityHost.Frames(2);
        Assert.Equal("mus_Boss", SoundManager.Instance.musicSource.clip.name);
        Assert.Equal(1, tron.anima.speed);

        // Closed while chained: hits on the body do nothing.
        Attack(tron.bossHeath, 1);
        Assert.Equal(200, tron.CurrentHealth);

        for (int round = 0; round < 2; round++)
        {
            // One swing breaks the three chains in reach, the next the fourth: the boss falls on
            // the last and opens to hits.
            Attack(chains[0], 1);
            Assert.NotEqual("falling", tron.someState);
            Attack(chains[3], 1);
            Assert.All(chains, c => Assert.False(c.ifUsable));
            Assert.Equal("falling", tron.someState);
            Attack(tron.bossHeath, 1);
            Assert.Equal(180 - 20 * round, tron.CurrentHealth);

            // After fallingTime it gets up, re-arms the chains and closes again.
            Until(() => tron.someState == "toIdle", 4);
            Assert.All(chains, c => Assert.True(c.ifUsable));
            Assert.False(tron.bossHeath.ifUsable);
        }
    }

    // ------------------------------------------------------------------ scenes

    /// <summary>The baby boss at z 46 walking between three waypoints; six lit candles, three of them together at (0, 40).</summary>
    void BabyBoss()
    {
        var holder = Scenes.Obj<BossCandles>("Candles", null, new Vector3(0, 0, 40));
        candles = new Candle[6];
        for (int i = 0; i < candles.Length; i++)
        {
            Vector3 at = i < 3 ? new Vector3(0.4f * i, 0, 0.3f * (i - 1)) : new Vector3(2 * i - 12, 0, 4);
            candles[i] = Part<Candle>("Candle" + i, holder.transform, at);
            candles[i].anima = candles[i].GetComponent<Animator>();
            candles[i].animaLight = Scenes.Obj<Animator>("Light", candles[i].transform);
            candles[i].ifOn = true;
        }

        baby = Scenes.Obj<BossBabyController>("BabyBoss", null, new Vector3(6, 0, 46), Scenes.EnemyLayer);
        baby.gameObject.AddComponent<BassBabyState>();
        baby.gameObject.AddComponent<NavMeshAgent>();
        baby.m_Animator = baby.gameObject.AddComponent<Animator>();
        Scenes.Box(baby.gameObject, new Vector3(1.2f, 1, 1.2f), false).center = new Vector3(0, 0.5f, 0);
        baby.bossHeath = baby.gameObject.AddComponent<BossHealth>();
        baby.bossHeath.bossBase = baby;
        baby.bossHeath.DamageNumber = Number;
        baby.bossHeath.ifUsable = true;
        baby.Waypoints = new[] { 6, 8, 10 }.Select(x => Scenes.Obj("Waypoint", null, new Vector3(x, 0, 46)).transform).ToArray();
        baby.screamObj = Scenes.Prefab("Scream");
        baby.screamBoomObj = Scenes.Prefab("ScreamBoom");
        baby.bossCandles = holder;
        holder.bossBabyController = baby;
    }

    /// <summary>GoldTron in its spawn zone at z 40, behind BossFinalZone; three chains together in front of it and a fourth apart.</summary>
    void GoldTron()
    {
        ZoneWithSpawn zone = Zone(new Vector3(0, 0, 40));
        zone.enemyesTypes = new GameObject[] { Scenes.MeleeEnemy(Scenes.Prefabs, Vector3.zero).gameObject };
        tron = Part<GoldTronController>("GoldTron", zone.transform, new Vector3(4, 0, 4));
        tron.gameObject.AddComponent<GoldTronState>();
        tron.anima = tron.GetComponent<Animator>();
        tron.ifBusy = true;
        tron.zoneWithSpawn = zone;
        tron.bossHeath = tron.gameObject.AddComponent<BossHealth>();
        tron.bossHeath.bossBase = tron;
        tron.bossHeath.DamageNumber = Number;
        Entry(tron, new Vector3(0, 0, 34));

        chains = new ChainHealth[4];
        for (int i = 0; i < chains.Length; i++)
        {
            chains[i] = Part<ChainHealth>("Chain" + i, zone.transform, i < 3 ? new Vector3(0.3f * i, 0, 0.2f * i - 0.3f) : new Vector3(-3, 0, 0));
            chains[i].bossBase = tron;
            chains[i].DamageNumber = Number;
            chains[i].maxHP = 20;
            chains[i].ifUsable = true;
        }
        tron.chains = chains;
        tron.Gorelki_L = Scenes.Obj("Gorelki_L", zone.transform);
        tron.Gorelki_R = Scenes.Obj("Gorelki_R", zone.transform);
        tron.linearLaser = Scenes.Obj<LinearMove>("Laser", zone.transform, new Vector3(-6, 0, 2));
        tron.linearLaser.endPoint = Scenes.Obj("LaserEnd", zone.transform, new Vector3(6, 0, 2)).transform;
    }
}
