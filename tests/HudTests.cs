using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Weapon XP and levels, the HUD.</summary>
public class HudTests : PlayerTest
{
    static HealthBar Bar => Object.FindObjectOfType<HealthBar>();

    [Fact]
    public void Hits_fill_the_XP_line_and_a_level_up_shows_its_effect_and_unlocks_XXA()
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

        // At the top level X hits add no XP. Y (green, attack 2) and B (red, attack 3, with a second weapon) level past
        // their prices 40 and 50, each with its effect; with attack 1 at the top, every level combo opens.
        Target(1.5f);
        Game.levelOf_Attack1 = Game.totalLevels - 1;
        Combo("X");
        Assert.Equal(0, Game.expa_Attack1);
        Target(1.5f);
        Game.weaponsToUse = 2;
        Game.expa_Attack2 = 40;
        Game.expa_Attack3 = 50;
        Combo("YB");
        Assert.NotNull(GameObject.Find("lvlUP_g(Clone)"));
        Assert.NotNull(GameObject.Find("lvlUP_r(Clone)"));
        Assert.True(Game.XXY && Game.XXB && Game.YXX && Game.BBA);
    }

    [Fact]
    public void The_HUD_shows_health_blood_corners_mana_money_and_the_red_line_with_a_second_weapon()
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
    public void The_FPS_counter_smooths_the_frame_time_and_focus_returns_to_the_last_button()
    {
        // Each frame weighs a tenth: after ten frames of 1/60 s the average is (1 - 0.9^10) / 60.
        Scenes.Obj<FPSCounter>("FPS");
        UnityHost.Frames(10);
        Assert.Equal("10.9 ms (92 fps)", GUI.lastLabel);

        EventSystem events = Object.FindObjectOfType<EventSystem>();
        events.gameObject.AddComponent<GUIFocusReturner>();
        UnityHost.Tap("escape");
        UnityHost.Frames(2);
        GameObject resume = GUIManager.Instance.pauseScr.FirstBut;
        events.SetSelectedGameObject(null);
        UnityHost.Frame();
        Assert.Same(resume, events.currentSelectedGameObject);
    }
}
