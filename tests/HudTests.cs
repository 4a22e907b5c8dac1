using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>J18 weapon XP and levels, J19 the HUD.</summary>
public class HudTests : PlayerTest
{
    static HealthBar Bar => Object.FindObjectOfType<HealthBar>();

    [Fact]
    public void J18_Hits_fill_the_XP_line_and_a_level_up_shows_its_effect_and_unlocks_XXA()
    {
        Target(1.5f);
        Game.expa_Attack1 = 59;
        Combo("X");
        // Attack 1's first price is 60: 60 fills the line and levels nothing.
        Assert.Equal(0, Game.levelOf_Attack1);
        Assert.Equal(1f, Bar.EnergyArt_b.localScale.x);
        Assert.False(Game.XXA);

        Combo("X");
        Assert.Equal(1, Game.levelOf_Attack1);
        Assert.Equal(0, Game.expa_Attack1);
        Assert.Equal(0f, Bar.EnergyArt_b.localScale.x);
        Assert.True(Game.XXA);
        GameObject effect = GameObject.Find("lvlUP_b(Clone)");
        Assert.True(effect.transform.position.z > Player.transform.position.z + 2f);
        UnityHost.Seconds(1.2f);
        Assert.True(effect == null);
    }

    [Fact]
    public void Each_colour_levels_past_its_price_but_not_at_the_top_and_combos_unlock_by_levels_for_good()
    {
        // Red (colour 0) is attack 3, price 50; green (colour 1) is attack 2, price 40.
        Game.expa_Attack3 = 50;
        Game.AddWeaponExpa(0);
        Assert.Equal(1, Game.levelOf_Attack3);
        Assert.NotNull(GameObject.Find("lvlUP_r(Clone)"));
        Assert.True(Game.BBA);
        Game.expa_Attack2 = 39;
        Game.AddWeaponExpa(1);
        Assert.Equal(0, Game.levelOf_Attack2);
        Assert.Equal(1f, Bar.EnergyArt_g.localScale.x);
        Game.AddWeaponExpa(1);
        Assert.Equal(1, Game.levelOf_Attack2);
        Assert.NotNull(GameObject.Find("lvlUP_g(Clone)"));
        Assert.False(Game.XXA || Game.XXY || Game.XXB || Game.YXX);

        Game.levelOf_Attack1 = 2;
        Game.CheckComboLevels();
        Assert.True(Game.XXA && Game.XXY && Game.XXB && Game.YXX && Game.YBB);
        Assert.False(Game.XXX || Game.BBB || Game.BBX || Game.BBY);
        Game.levelOf_Attack1 = 0;
        Game.CheckComboLevels();
        Assert.True(Game.XXA);

        Game.levelOf_Attack1 = Game.totalLevels - 1;
        Game.AddWeaponExpa(2);
        Assert.Equal(0, Game.expa_Attack1);
    }

    [Fact]
    public void J19_The_HUD_shows_health_blood_corners_mana_money_and_the_red_line_with_a_second_weapon()
    {
        Target(-8f);
        Player._HealthPlayer.CurrentHealth = 50;
        Game.manaNow = 25;
        Game.dreamMoney = 42;
        UnityHost.Frame();
        Assert.Equal(377f, Bar.ForegroundSprite.localPosition.x, 2);
        Assert.Equal(104f - 377f, Bar.hp_mask.localPosition.x, 2);
        Assert.Equal(0f, Bar.BloodCorners.color.a);
        Assert.Equal(0.25f, Object.FindObjectOfType<ManaBar>().ForegroundSprite.localScale.x);
        Assert.Equal("42", Object.FindObjectOfType<MoneyBar>().textMoney.text);
        Assert.False(Bar.EnergyArt_r.gameObject.activeSelf);

        // Below 30% the corners show: 15% gives half.
        Player._HealthPlayer.CurrentHealth = 15;
        Game.weaponsToUse = 2;
        UnityHost.Frame();
        Assert.Equal(0.5f, Bar.BloodCorners.color.a, 3);
        Assert.True(Bar.EnergyArt_r.gameObject.activeSelf);

        // The real world hides the HUD and its corners.
        HealthBar bar = Bar;
        Game.ChangeWorld(false);
        Assert.False(bar.gameObject.activeSelf);
        Assert.False(bar.BloodCorners.enabled);
        Game.ChangeWorld(true);
        Assert.True(bar.gameObject.activeSelf && bar.BloodCorners.enabled);
    }

    [Fact]
    public void The_boss_bar_shows_its_share_the_FPS_counter_reads_frame_time_and_focus_returns_to_the_last_button()
    {
        GUIManager gui = GUIManager.Instance;
        gui.AddBossHpBar();
        gui.UpdateBossHpBar(50, 200);
        Assert.Equal(0.25f, gui.bossHp.ForegroundSprite.localScale.x);
        gui.AddBossHpBar(false);
        UnityHost.Frame();
        Assert.True(gui.bossHp == null);

        Scenes.Obj<FPSCounter>("FPS");
        UnityHost.Seconds(2);
        Assert.Equal("16.7 ms (60 fps)", GUI.lastLabel);

        EventSystem events = Object.FindObjectOfType<EventSystem>();
        events.gameObject.AddComponent<GUIFocusReturner>();
        UnityHost.Tap("escape");
        UnityHost.Frames(2);
        GameObject resume = gui.pauseScr.FirstBut;
        events.SetSelectedGameObject(null);
        UnityHost.Frame();
        Assert.Same(resume, events.currentSelectedGameObject);
    }
}
