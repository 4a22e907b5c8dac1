/*
 * Drives the example Level1 through xUnit facts that press keys and advance frames or seconds
 * through UnityHost, then read the state of GameManager, GUIManager, CheckPSystem,
 * BetweenSceneData and the active scene. FlowTests inherits LevelTest, so each of its facts begins
 * with Level1 loaded, the player on the checkpoint at the origin and the start room's enemy near
 * (4, 0, 1). DemoTests registers its own Level1 builder that sets ifDemoVersion before the scene's
 * first frames. Every fact shares the one static world, so an assertion is placed right after a
 * frame or second count long enough for a screen, a timer or a scene load to have taken effect.
 */
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Pause, death and restart, checkpoints, the end of the demo, stats between scenes, save and load, portals.</summary>
public class FlowTests : LevelTest
{
    /// <summary>
    /// Read anew on each access, so it is not held across a scene load.
    /// </summary>
    static GUIManager Gui => GUIManager.Instance;

    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Finds the first button whose GameObject has this name and invokes its onClick directly,
    /// without any input; First throws when none matches, and that fails the test.
    /// </summary>
    static void Click(string name) => Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke();

    [Fact]
    public void Escape_pauses_and_the_pause_buttons_resume_restart_and_exit()
    {
        // Press runs two frames, so the pause screen already exists and time is stopped when it is
        // checked.
        Press("escape");
        Assert.NotNull(Gui.pauseScr);
        Assert.Equal(0f, Time.timeScale);
        // The gamepad Start button closes the pause screen just as escape opened it.
        Press("pad Start");
        Assert.True(Gui.pauseScr == null);
        Assert.Equal(1f, Time.timeScale);

        // Resume is the selected button: Submit clicks it.
        Press("escape");
        // Submit is pressed two frames after escape, once the pause screen is up with Resume
        // selected.
        Press("Submit");
        Assert.True(Gui.pauseScr == null);
        Assert.False(Game.Paused);
        Assert.Equal(1f, Time.timeScale);

        // Restart puts the player back on the checkpoint the level started on.
        HoldFor("d", 30);
        // 30 frames of walking right carry the player past x = 1, so the restart below has a
        // visible effect.
        Assert.True(Player.transform.position.x > 1f);
        Press("escape");
        Click("Restart");
        // One frame after the click, before the screen, time scale and position are read.
        UnityHost.Frame();
        Assert.True(Gui.pauseScr == null);
        Assert.Equal(1f, Time.timeScale);
        // Near allows 0.05 units, so the player must be back on the starting checkpoint at the
        // origin.
        Near(Vector3.zero, Player.transform.position);

        Press("escape");
        Click("Exit");
        UnityHost.Frame();
        // Exit from the pause screen loads MainMenu and sets time running again.
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Killed_by_an_enemy_the_player_restarts_at_the_checkpoint_with_its_stats()
    {
        // The level started on a checkpoint, then the start room's wave began.
        var enemy = Object.FindObjectOfType<EnemyController>();
        HoldFor("d", 20);
        // These values are set after the starting checkpoint, so the restart is expected to drop
        // them: money back to 0, mana and health back to 100.
        Game.dreamMoney = 25;
        Game.manaNow = 10;
        Player._HealthPlayer.CurrentHealth = 5;

        // Five seconds of the enemy's attacks bring 5 health down to 0.
        UnityHost.Seconds(5);
        Assert.True(Game.isDead);
        Assert.True(Player.BehaviorState.IsDead);
        Assert.NotNull(Gui.restartScr);
        // While the player is dead, the object that parents the rooms is inactive.
        Assert.False(Game.parentRoomManager.gameObject.activeSelf);
        Near(Vector3.zero, Player.transform.position);

        // The buttons show after 2 s; Restart is selected.
        UnityHost.Seconds(2);
        // Two seconds after death the buttons show, and Submit clicks the selected Restart.
        Press("Submit");
        Assert.True(Gui.restartScr == null);
        Assert.False(Game.isDead);
        Assert.False(Player.BehaviorState.IsDead);
        Assert.Equal(100, Player._HealthPlayer.CurrentHealth);
        Assert.Equal(0, Game.dreamMoney);
        Assert.Equal(100, Game.manaNow);
        Assert.True(Game.parentRoomManager.gameObject.activeSelf);
        Near(Vector3.zero, Player.transform.position);
        // The start room, entered since the checkpoint, is rebooted: its enemy is back in its place,
        // its fight started anew and counting it once.
        Near(new Vector3(4, 0, 1), enemy.transform.position);
        // A count of 1 shows the rebooted fight counted its enemy once and did not add it a second
        // time.
        Assert.Equal(1, Arena.Named<DreamRoomManager>("StartRoom").EnemyesNum);

        // 200 damage kills the player again; the 2.1 s wait lets the restart screen's buttons
        // appear before Exit is clicked.
        Player._HealthPlayer.TakeDamage(200, 99f, 0, -1);
        UnityHost.Seconds(2.1f);
        Click("Exit");
        UnityHost.Frame();
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void RestartGame_takes_the_last_new_checkpoint_and_reboots_only_rooms_entered_since()
    {
        var enemy = Object.FindObjectOfType<EnemyController>();
        Game.dreamMoney = 25;
        // The second checkpoint is placed at x = -3, and walking left for 30 frames reaches it
        // while money is 25.
        CheckPoint second = Scenes.CheckPoint(new Vector3(-3, 0, 0));
        HoldFor("a", 30);
        UnityHost.Seconds(1);
        // This money is gained after the second checkpoint, so the restart should drop it.
        Game.dreamMoney = 60;

        // The start room's enemy kills the player; the restart screen's Restart is selected.
        Player._HealthPlayer.CurrentHealth = 5;
        // Waits at most 10 s for the death and fails if it has not come by then.
        Until(() => Game.isDead);
        UnityHost.Seconds(2);
        Press("Submit");
        // Money is back to 25, the value held when the second checkpoint was reached, and not 60.
        Assert.Equal(25, Game.dreamMoney);
        Near(second.transform.position, Player.transform.position);
        // The start room was entered before the second checkpoint: its enemy is not put back in its place.
        Assert.True(enemy.gameObject.activeSelf);
        // The enemy is still active and more than one unit from its starting place, so its room
        // was not rebooted.
        Assert.True((new Vector3(4, 0, 1) - enemy.transform.position).magnitude > 1);
    }

    [Fact]
    public void Walking_into_a_checkpoint_heals_saves_and_lights_it()
    {
        // Right after the level starts, the last point is the checkpoint the level started on.
        CheckPoint first = CheckPSystem.Instance.GetLastPoint();
        CheckPoint second = Scenes.CheckPoint(new Vector3(-3, 0, 0));
        // The icon of the checkpoint the level started on goes after 2 s; the start room's enemy is killed.
        UnityHost.Seconds(2);
        // The start room's enemy is killed with 100 damage, so no blow from it changes health
        // during the checks.
        Object.FindObjectOfType<EnemyController>().GetComponent<HealthEnemy>().TakeDamage(100, 0.5f, 0, -1);
        Assert.False(Gui.checkPointIcon.activeSelf);
        Player._HealthPlayer.CurrentHealth = 40;
        Game.dreamMoney = 30;

        HoldFor("a", 30);
        Assert.Same(second, CheckPSystem.Instance.GetLastPoint());
        // The checkpoint keeps the 30 money, and the same 30 is written to BetweenSceneData.
        Assert.Equal(30, CheckPSystem.Instance.cp_money);
        Assert.Equal(30, BetweenSceneData.Instance.dreamMoney);
        Assert.True(Gui.checkPointIcon.activeSelf);
        Assert.True(second.enableObj.activeSelf);
        Assert.False(first.enableObj.activeSelf);
        // Lighting swaps objects: the new checkpoint's enableObj comes on, while the old one shows
        // its disableObj instead.
        Assert.True(first.disableObj.activeSelf);
        // The heal adds 2 a frame.
        UnityHost.Frames(30);
        // From 40, 60 health is missing; at 2 a frame that takes 30 frames, and health is expected
        // to stop at 100.
        Assert.Equal(100, Player._HealthPlayer.CurrentHealth);

        UnityHost.Seconds(1.5f);
        // The checkpoint icon hides again within 1.5 s.
        Assert.False(Gui.checkPointIcon.activeSelf);

        // Back on the first checkpoint: saved again, but no second heal.
        Player._HealthPlayer.CurrentHealth = 40;
        HoldFor("d", 30);
        UnityHost.Frames(30);
        Assert.Same(first, CheckPSystem.Instance.GetLastPoint());
        Assert.True(first.enableObj.activeSelf);
        // Health stays at 40 because this checkpoint already healed the player once.
        Assert.Equal(40, Player._HealthPlayer.CurrentHealth);
    }

    [Fact]
    public void The_final_screen_resets_all_progress_and_loads_MainMenu_after_2_5_s()
    {
        // A GameEventsController is placed in the scene because the zone's "AddFinalScreen" event
        // is only shown through one.
        Scenes.Obj<GameEventsController>("GameEvents");
        GameManager game = Game;
        BetweenSceneData data = BetweenSceneData.Instance;
        game.dreamMoney = 40;
        game.levelOf_Attack1 = 2;
        game.AddInventoryItem(ItemCodeName.Ricin);
        // Saves the stats into BetweenSceneData first, so the reset can be seen on both objects.
        game.BetweenSceneData_Save();
        UnityHost.Frame();

        // A zone on the player fires the event.
        Zone<EnterZoneEvent>("End", default, z => z.ZoneEvent = "AddFinalScreen");
        Until(() => Gui.finalScr != null);
        UnityHost.Seconds(2.4f);
        // At 2.4 s after the final screen the level is still loaded, and 0.2 s later MainMenu is;
        // this bounds the delay at 2.5 s.
        Assert.Equal("Level1", Scene);

        UnityHost.Seconds(0.2f);
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(0, data.dreamMoney);
        Assert.Equal(0, data.levelOf_Attack1);
        Assert.Equal("", data.inventoryItems);
        Assert.Equal(0, game.dreamMoney);
        Assert.Equal("", game.inventoryItems);
    }

    [Fact]
    public void The_next_Level1_starts_with_the_stats_saved_in_the_one_BetweenSceneData()
    {
        GameManager old = Game;
        Game.dreamMoney = 42;
        Game.levelOf_Attack1 = 2;
        Game.AddInventoryItem(ItemCodeName.Ricin);
        Game.BetweenSceneData_Save();

        // The developer key "=" reloads Level1 (GameManager.ToLevelOne).
        Press("=");
        // The developer key reloads the scene, so a new GameManager replaces the old one.
        Assert.NotSame(old, Game);
        // Only one BetweenSceneData is left after the reload, and the new GameManager reads its
        // stats from it.
        Assert.Single(Object.FindObjectsOfType<BetweenSceneData>());
        Assert.Equal(42, Game.dreamMoney);
        Assert.Equal(2, Game.levelOf_Attack1);
        Assert.Equal("3,", Game.inventoryItems);
        Assert.True(Game.XXA);

        // FullLevelRestart from the pause screen reloads it too, with time running.
        Press("escape");
        // FullLevelRestart is called while the game is paused, and the reloaded level must have
        // time running again.
        Game.FullLevelRestart();
        UnityHost.Frames(2);
        Assert.Equal(42, Game.dreamMoney);
        Assert.False(Game.Paused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LoadGame_puts_back_the_saved_variables_and_level()
    {
        // Level2 is built with the Level1 builder, which gives a second scene name to leave the
        // saved level for.
        UnityHost.RegisterScene("Level2", Scenes.Level1Scene);
        Game.AddInventoryItem(ItemCodeName.Ricin);
        DialogueLua.SetVariable("mole", "met");
        // The save holds one Ricin and mole = "met"; the pepper and "gone" that follow are not
        // saved.
        Game.SaveGame();
        Game.AddInventoryItem(ItemCodeName.BlackPepper);
        DialogueLua.SetVariable("mole", "gone");
        SceneManager.LoadScene("Level2");
        UnityHost.Frames(2);
        Assert.Equal("Level2", Scene);

        Game.LoadGame();
        // The dialogue variable is back as soon as LoadGame returns, before the two frames the
        // scene load needs.
        Assert.Equal("met", DialogueLua.GetVariable("mole").AsString);
        UnityHost.Frames(2);
        Assert.Equal("Level1", Scene);
        Assert.Equal("3,", Game.inventoryItems);

        // In the saved level itself the level is loaded again and reads the saved inventory.
        Game.AddInventoryItem(ItemCodeName.nitroglycerin);
        Game.LoadGame();
        UnityHost.Frames(2);
        // Loading the save in its own level reloads the level, and the nitroglycerin added after
        // the save is dropped.
        Assert.Equal("3,", Game.inventoryItems);
    }

    [Fact]
    public void Walking_into_a_PortalToLevel_loads_its_level_through_the_Preloader()
    {
        UnityHost.RegisterScene("Abyss", () => Scenes.Obj("AbyssFloor"));
        // The portal's trigger box sits at x = -3, so 30 frames of walking left take the player
        // into it.
        var portal = Scenes.Obj<PortalToLevel>("Portal", null, new Vector3(-3, 0, 0));
        Scenes.Box(portal.gameObject, new Vector3(2, 2, 2), true);
        portal.CollisionMask = Scenes.PlayerMask;
        portal.levelName = "Abyss";
        portal.Preloader = Scenes.Prefab<Preloader>("Preloader").gameObject;

        HoldFor("a", 30);
        Assert.Equal("Abyss", Scene);
        // AbyssFloor can only exist if the registered Abyss builder ran, so finding it proves the
        // scene loaded.
        Assert.NotNull(GameObject.Find("AbyssFloor"));
    }

    [Fact]
    public void AbbysPortal_first_A_activates_it_and_the_next_loads_its_level()
    {
        UnityHost.RegisterScene("Abyss", () => Scenes.Obj("AbyssFloor"));
        var portal = Scenes.Obj<AbbysPortal>("AbbysPortal", null, new Vector3(-3, 0, 0));
        Scenes.Box(portal.gameObject, new Vector3(2, 2, 2), true);
        portal.CollisionMask = Scenes.PlayerMask;
        portal.levelName = "Abyss";
        portal.Preloader = Scenes.Prefab<Preloader>("Preloader").gameObject;
        portal.iconAnima = Scenes.Obj<Animator>("Icon", portal.transform);
        portal.animaActivate = Scenes.Obj("Activate", portal.transform);
        portal.ifActivated = false;
        // One frame lets the portal wake before its Activate object is checked to be off.
        UnityHost.Frame();
        Assert.False(portal.animaActivate.activeSelf);

        HoldFor("a", 30);
        // Standing in the portal sets the icon Animator's IfOn flag.
        Assert.True(portal.iconAnima.GetBool("IfOn"));
        Press("space");
        Assert.True(portal.animaActivate.activeSelf);
        // The first space only activates the portal, so the scene does not change yet.
        Assert.Equal("Level1", Scene);
        Press("space");
        Assert.Equal("Abyss", Scene);
    }

    [Fact]
    public void GetPortal_starts_at_the_second_checkpoint_and_wraps()
    {
        CheckPoint first = CheckPSystem.Instance.GetLastPoint();
        CheckPoint second = Scenes.CheckPoint(new Vector3(-20, 0, 0));
        CheckPoint third = Scenes.CheckPoint(new Vector3(-30, 0, 0));
        // One frame lets the two new checkpoints wake, which places them in the order GetPortal
        // steps through.
        UnityHost.Frame();

        // The first call skips the checkpoint the level started on; each call moves one on, and
        // after the third it wraps back to the start.
        Assert.Same(second, Game.GetPortal());
        Assert.Same(third, Game.GetPortal());
        Assert.Same(first, Game.GetPortal());
        Assert.Same(second, Game.GetPortal());
    }
}

/// <summary>Level1 built as a demo (GameManager.ifDemoVersion set in the scene).</summary>
public class DemoTests : EngineTest
{
    public DemoTests()
    {
        Scenes.Register();
        // Replaces the shared Level1 builder with one that sets ifDemoVersion before
        // UnityHost.LoadScene runs the scene's first frames.
        UnityHost.RegisterScene("Level1", () =>
        {
            Scenes.Level1Scene();
            Object.FindObjectOfType<GameManager>().ifDemoVersion = true;
        });
        UnityHost.LoadScene("Level1");
        UnityHost.Frames(2);
    }

    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void Demo_halves_damage_fixes_combos_ignores_developer_keys_and_idles_out_to_MainMenu()
    {
        Assert.True(Game.XXA && Game.XXB && Game.BBA && Game.YXX && Game.XXY);
        Assert.False(Game.YBB);

        // The enemy's first hit, made 7, takes 4: halved, rounded up.
        Object.FindObjectOfType<EnemyController>().GetComponentInChildren<EnemyWeapon>(true).Damage = 7;
        UnityHost.Seconds(4);
        Assert.Equal(96, Game.Player._HealthPlayer.CurrentHealth);
        // The enemy is killed so no further hit lands during the idle wait below.
        Object.FindObjectOfType<EnemyController>().GetComponent<HealthEnemy>().TakeDamage(100, 0.5f, 0, -1);

        UnityHost.Tap("0");
        UnityHost.Frames(2);
        UnityHost.Tap("o");
        UnityHost.Frames(2);
        // The developer keys "0" and "o" do nothing in the demo: weaponsToUse stays 1 and fly mode
        // stays off.
        Assert.Equal(1, Game.weaponsToUse);
        Assert.False(Game.ifFlyMode);

        // The taps restarted the idle timer; 59.5 s later the level is still loaded, and 1 s after
        // that MainMenu is, so the limit lies between.
        UnityHost.Seconds(59.5f);
        Assert.Equal("Level1", Scene);
        UnityHost.Seconds(1);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void Demo_idle_timer_starts_again_on_input_even_while_dead()
    {
        // 400 damage kills the player at the start of the fact.
        Game.Player._HealthPlayer.TakeDamage(400, 99f, 0, -1);
        UnityHost.Seconds(50);
        UnityHost.Tap("w");
        UnityHost.Seconds(50);
        Assert.True(Game.isDead);
        Assert.Equal("Level1", Scene);
        UnityHost.Seconds(11);
        // At 100 s since the death the level is still loaded, because the w tap restarted the
        // timer; 61 s after the tap the demo returns to MainMenu.
        Assert.Equal("MainMenu", Scene);
    }
}
