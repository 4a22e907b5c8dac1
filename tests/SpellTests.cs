using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Melee, and finishers and spells, against the start room's enemy.</summary>
public class SpellTests : PlayerTest
{
    public SpellTests()
    {
        PlayerSpells.Give(Player._melee);
        Game.weaponsToUse = 3;
    }

    static int Count(string type) => Object.FindObjectsOfType<MonoBehaviour>().Count(m => m.GetType().Name == type);

    [Fact]
    public void X_hits_the_enemy_for_XP_knockback_and_a_hit_effect_until_the_clip_ends()
    {
        HealthEnemy enemy = Target(1.5f);
        UnityHost.Tap("mouse 0");
        UnityHost.Frames(10);
        Assert.True(Player.BehaviorState.MeleeAttacking);
        Assert.Equal(980, enemy.CurrentHealth);
        Assert.Equal(1, Game.expa_Attack1);
        Assert.True(enemy.transform.position.x > 1.6f);
        Assert.NotNull(GameObject.Find("XSlash(Clone)"));
        Assert.NotNull(GameObject.Find("XHit(Clone)"));

        UnityHost.Frames(20);
        Assert.False(Player.BehaviorState.MeleeAttacking);
        Assert.Equal(0, Player._melee.comboNum);

        // Turned to the left, the swing lands on the left.
        enemy = Target(-1.5f);
        HoldFor("a", 3);
        UnityHost.Tap("mouse 0");
        UnityHost.Frames(10);
        Assert.Equal(980, enemy.CurrentHealth);
    }

    [Fact]
    public void Melee_damage_goes_by_colour_and_B_needs_a_second_weapon()
    {
        HealthEnemy enemy = Target(1.5f);
        // Y is green (colour 1): a flat 1; B is red (colour 0): attack 3's table.
        Combo("Y");
        UnityHost.Frames(20);
        Assert.Equal(999, enemy.CurrentHealth);
        Assert.Equal(1, Game.expa_Attack2);
        Combo("B");
        UnityHost.Frames(20);
        Assert.Equal(969, enemy.CurrentHealth);
        Assert.Equal(1, Game.expa_Attack3);

        Game.weaponsToUse = 1;
        Combo("B");
        Assert.False(Player.BehaviorState.MeleeAttacking);
        Assert.Equal(969, enemy.CurrentHealth);
    }

    [Fact]
    public void XXB_throws_three_claws_that_fly_hit_and_expire()
    {
        Game.XXB = true;
        Combo("XX");
        HealthEnemy enemy = Target(4f);
        UnityHost.Tap("mouse 1");
        UnityHost.Frames(25);
        Ice_1[] claws = Object.FindObjectsOfType<Ice_1>();
        // The middle claw has hit and is gone; the others fly 30 degrees to either side.
        Assert.Equal(2, claws.Length);
        Assert.Equal(990, enemy.CurrentHealth);
        Assert.All(claws, c => Assert.True(c.transform.position.x > 4f && Mathf.Abs(c.transform.position.z) > 2f));
        UnityHost.Seconds(1);
        Assert.Equal(0, Count("Ice_1"));
    }

    [Theory]
    [InlineData("XXA", "FireBall", 5f, 1.1f)]
    [InlineData("BBA", "Fire_1", 5f, 0.1f)]
    [InlineData("XXY", "Frost", 1.5f, 1.1f)]
    [InlineData("YXX", "Frost_x4", 1.5f, 1.1f)]
    [InlineData("YBB", "PreHit", 1.5f, 0.6f)]
    [InlineData("BBX", "GraviOnGround", 1.5f, 1.4f)]
    [InlineData("XXa", "FireOnGround", 1.5f, 1.8f)]
    [InlineData("BBa", "FrostOnGround", 1.5f, 1.8f)]
    [InlineData("BBB", "FallenWall", 1.5f, 2.9f)]
    public void An_unlocked_finisher_casts_its_spell_which_hits_and_expires(string buttons, string spell, float enemyX, float life)
    {
        Game.XXA = Game.BBA = Game.XXY = Game.YXX = Game.YBB = Game.BBB = Game.BBX = true;
        Combo(buttons.Substring(0, 2));
        HealthEnemy enemy = Target(enemyX);
        Combo(buttons.Substring(2));
        UnityHost.Seconds(0.5f);
        Assert.True(enemy.CurrentHealth < 1000, spell + " hit nothing");
        UnityHost.Seconds(life - 0.5f);
        Assert.Equal(0, Count(spell));
    }

    [Fact]
    public void FrostOnGround_hits_nothing_after_its_EndTimer()
    {
        Game.BBA = true;
        Combo("BB");
        HealthEnemy enemy = Target(1.5f);
        Combo("a");
        // EndTimer is 1 s; the patch lives 0.7 s more for its particles, and hits nothing then.
        UnityHost.Seconds(1.1f);
        int hit = enemy.CurrentHealth;
        Assert.True(hit < 1000);
        UnityHost.Seconds(0.6f);
        Assert.Equal(hit, enemy.CurrentHealth);
    }

    [Fact]
    public void Locked_finishers_play_as_plain_hits_or_the_dash_and_XXX_unlocked_bursts()
    {
        // XXB locked: the B press is a plain red hit.
        Combo("XX");
        HealthEnemy enemy = Target(1.5f);
        Combo("B");
        UnityHost.Frames(10);
        Assert.Equal(0, Count("Ice_1"));
        Assert.Equal(970, enemy.CurrentHealth);

        // XX then A: standing still it casts nothing while XXA is locked; with a direction it is the dash alone.
        Combo("XXa");
        UnityHost.Frames(10);
        Assert.Equal(0, Count("FireOnGround"));
        Combo("XXA");
        Assert.True(Player.transform.position.x > 4.5f);
        Assert.Equal(0, Count("FireBall"));
        // YYA is the dash.
        Combo("YYA");
        Assert.True(Player.transform.position.x > 9f);

        Game.XXX = true;
        Combo("XX");
        enemy = Target(Player.transform.position.x + 1.5f);
        Combo("X");
        Assert.Equal(1, Count("RadiusBoom"));
        Assert.Equal(990, enemy.CurrentHealth);
    }

    [Fact]
    public void A_kick_pushes_the_enemy_without_damage_and_ends_with_its_clip()
    {
        HealthEnemy enemy = Target(1f);
        UnityHost.Tap("pad RightTrigger");
        UnityHost.Seconds(0.25f);
        Assert.True(Player.BehaviorState.Kicking);
        Assert.Equal(1, Count("Kick"));
        Assert.True(enemy.transform.position.x > 2f);
        Assert.Equal(1000, enemy.CurrentHealth);
        UnityHost.Seconds(0.4f);
        Assert.Equal(0, Count("Kick"));
        Assert.False(Player.BehaviorState.Kicking);
    }

    [Fact]
    public void Fire_1_bursts_at_a_wall_and_is_gone_past_its_range()
    {
        Target(-8f);
        Game.BBA = true;
        // Aimed down at the start room's wall (z -3.75): the dash stops at the wall and casts BBA's
        // ground spell there, the shot bursts at the wall.
        HoldFor("s", 2);
        Player.transform.position = new Vector3(0, 0, -0.5f);
        Combo("BB");
        Combo("A", "s");
        UnityHost.Seconds(0.2f);
        Assert.Equal(1, Count("FrostOnGround"));
        Assert.Equal(0, Count("Fire_1"));
        Assert.True(GameObject.Find("FireBoom(Clone)").transform.position.z > -3.75f);

        // Aimed up into the open, it flies out its range and is gone.
        UnityHost.Seconds(2);
        HoldFor("w", 2);
        Combo("BB");
        Combo("A", "w");
        Assert.Equal(1, Count("Fire_1"));
        UnityHost.Seconds(0.4f);
        Assert.Equal(0, Count("Fire_1"));
    }
}
