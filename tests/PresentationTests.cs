/*
 * Builds mini games and level presentation objects inside Level1, drives them with axes, taps and
 * MoveTo, and asserts on marker positions, try text, log lines, camera glitch timers, parallax
 * positions and video textures. Zone makes a RectTransform of a given width, which serves as a
 * safe or red zone under a game panel. ShownByZone hides a game behind a use zone at the origin,
 * so a space press opens it, and Over checks afterwards that the panel has closed and the player
 * is free. FightLookTests walks the level's own start to check damage digits, slash art and dash
 * after-images.
 */
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The mini games, and the level's presentation pieces.</summary>
public class PresentationTests : PuzzleWorld
{
    static RectTransform Zone(string name, Transform parent, float width)
    {
        // Passing typeof(RectTransform) to the GameObject constructor replaces the plain
        // Transform, so the cast holds.
        var zone = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        // With worldPositionStays false, the zone sits at its parent's local origin.
        zone.SetParent(parent, false);
        // Only the width is used. With the default centred pivot, a width of 20 spans −10 to 10
        // and a width of 100 reaches 50.
        zone.sizeDelta = new Vector2(width, 10);
        return zone;
    }

    /// <summary>A use zone on the player whose A press shows the game's hidden panel; its action holds the player meanwhile.</summary>
    static void ShownByZone(MiniGameBase game)
    {
        // The zone sits at the origin, where the player starts, so a space press with no move
        // reaches it.
        var zone = Zone<CollideAndUseZone>("GameZone", Vector3.zero);
        zone.iconAnima = Scenes.Obj<Animator>("Icon", zone.transform);
        // No event name is given. "Play" is the animator bool that Over expects to be false once
        // the game ends.
        zone.EventToDo = string.Empty;
        zone.ActionAnimaName = "Play";
        zone.ObjectToEnable = game.gameObject;
        // The panel starts hidden so the tests can assert that the press shows it.
        game.gameObject.SetActive(false);
    }

    /// <summary>The game is over: its panel is closed and the player is free of the zone's action.</summary>
    static void Over(MiniGameBase game)
    {
        Assert.False(game.gameObject.activeSelf);
        Assert.False(Player.BehaviorState.InDialogueZone);
        Assert.False(Player.m_Animator.GetBool("Play"));
    }

    [Fact]
    public void Darts_marker_follows_the_stick_and_Fire1_reports_its_distance_and_ends_the_game()
    {
        MiniGameDarts darts = null;
        var log = new List<string>();
        Build(() =>
        {
            darts = Scenes.Obj<MiniGameDarts>("Darts");
            darts.SafeZone = Zone("SafeZone", darts.transform, 66).gameObject;
            darts.begunok = Scenes.Obj("Begunok", darts.SafeZone.transform);
            ShownByZone(darts);
        });
        // The log lines are collected so the reported distance can be read back.
        UnityHost.LogWriter = log.Add;
        Press("space");
        Assert.True(darts.gameObject.activeSelf);
        // Space opened the panel and put the player in the dialogue state.
        Assert.True(Player.BehaviorState.InDialogueZone);

        // Speed 2 a frame to the right; the drift is at most 1 a frame.
        UnityHost.SetAxis("Horizontal", 1);
        UnityHost.Frames(30);
        UnityHost.SetAxis("Horizontal", 0);
        // Thirty frames at 2 a frame, less at most 1 a frame of drift, leave x at 30 or more.
        Assert.True(darts.begunok.transform.localPosition.x >= 30);

        UnityHost.Tap("Fire1");
        UnityHost.Frame();
        // The last log line is the marker's local distance from the zone centre.
        Assert.Equal("Log: " + darts.begunok.transform.localPosition.magnitude, log[log.Count - 1]);
        Over(darts);
    }

    [Fact]
    public void Line_marker_bounces_OK_counts_one_try_per_pass_and_the_last_try_ends_the_game()
    {
        MiniGameLine line = null;
        Build(() =>
        {
            line = Scenes.Obj<MiniGameLine>("Line");
            line.SafeZone = Zone("SafeZone", line.transform, 20).gameObject;
            line.RedZone = Zone("RedZone", line.transform, 100).gameObject;
            line.begunok = Scenes.Obj("Begunok", line.transform, new Vector3(-30, 0, 0));
            line.tryesText = Scenes.Obj<Text>("Tries", line.transform);
            line.maxTryes = 4;
            line.buttonOK = Scenes.Button("OK", line.transform, line, "CalcSafeZone").gameObject;
            ShownByZone(line);
        });
        Press("space");
        // Before any press the text shows 0 of 4 tries and 0%.
        Assert.Equal("0/4    0%", line.tryesText.text);

        // 2 a frame from -30 (-28 now), to -6 inside the safe zone (-10..10): OK (Submit on the
        // selected button) twice in it counts once; once after leaving it counts again.
        UnityHost.Frames(11);
        UnityHost.Tap("Submit");
        UnityHost.Frame();
        UnityHost.Tap("Submit");
        UnityHost.Frame();
        // Trace: after 11 frames x is −6. The first Submit plus a frame makes −4 and the second
        // makes −2, both inside −10..10 and counted as one try. The 25% matches 1 good try of 4.
        Assert.Equal("1/4    25%", line.tryesText.text);

        UnityHost.Frames(8);
        UnityHost.Tap("Submit");
        UnityHost.Frame();
        // Eight frames take the marker to 14 and the press frame to 16, past 10. This is a second
        // try with no new good one.
        Assert.Equal("2/4    25%", line.tryesText.text);

        // From 16 up to 52, past the red zone's edge (50), then back: 18 frames up, 12 down.
        UnityHost.Frames(30);
        // Going down 12 frames at 2 each from 52 gives 52 − 24 = 28.
        Assert.Equal(28f, line.begunok.transform.localPosition.x);

        // Outside the safe zone each press counts; the last try ends the game.
        UnityHost.Tap("Submit");
        UnityHost.Frames(2);
        // The third try leaves the panel open. The fourth reaches maxTryes 4 and closes it.
        Assert.True(line.gameObject.activeSelf);
        UnityHost.Tap("Submit");
        UnityHost.Frame();
        Assert.Equal("4/4    25%", line.tryesText.text);
        Over(line);
    }

    [Fact]
    public void Zones_show_an_object_later_glitch_the_camera_and_hide_the_player()
    {
        ObjectTimeActivator activator = null;
        GlitchZone glitch = null;
        EnterZoneEvent final = null;
        HideSpriteTrigger hide = null;
        Build(() =>
        {
            // The four zones are spaced 10 apart along x, so each MoveTo enters only one of them.
            activator = Zone<ObjectTimeActivator>("Activator", new Vector3(10, 0, 0));
            activator.ObjectToEnable = Scenes.Obj("Secret");
            activator.timeToEnable = 1;
            glitch = Zone<GlitchZone>("Glitch", new Vector3(20, 0, 0));
            final = Zone<EnterZoneEvent>("Final", new Vector3(30, 0, 0));
            hide = Zone<HideSpriteTrigger>("Hide", new Vector3(40, 0, 0));
        });
        ProCamera2D camera = Object.FindObjectOfType<ProCamera2D>();
        Assert.False(activator.ObjectToEnable.activeSelf);

        MoveTo(activator.transform.position);
        MoveTo(Vector3.zero);
        UnityHost.Seconds(0.9f);
        // With timeToEnable 1, the secret is still hidden at 0.9 s. By 1 s it is shown and the
        // activator has switched itself off.
        Assert.False(activator.ObjectToEnable.activeSelf);
        UnityHost.Seconds(0.1f);
        Assert.True(activator.ObjectToEnable.activeSelf);
        Assert.False(activator.gameObject.activeSelf);

        MoveTo(glitch.transform.position);
        // Entering the glitch zone sets GlitchTimer near 2. A second entry after it has run down
        // leaves it at 0, so the zone triggers once.
        Assert.True(camera.GlitchTimer > 1.9f);
        MoveTo(Vector3.zero);
        UnityHost.Seconds(2f);
        MoveTo(glitch.transform.position);
        Assert.Equal(0f, camera.GlitchTimer);

        MoveTo(final.transform.position);
        // The final zone starts a glitch of about 1 and deactivates itself.
        Assert.True(camera.GlitchTimer > 0.9f);
        Assert.False(final.gameObject.activeSelf);

        MoveTo(hide.transform.position);
        // The hide zone turns off both the player's sprite object and its shadowDream.
        Assert.False(player.player_obj.activeSelf);
        Assert.False(player.shadowDream.activeSelf);
    }

    [Fact]
    public void Parallax_layers_follow_the_camera_by_their_speeds_and_the_video_plays_its_pictures()
    {
        var pictures = new Texture2D[3];
        for (int i = 0; i < 3; i++)
        {
            // Three 4×4 textures are registered under Intro, the folder name the video reads.
            pictures[i] = new Texture2D(4, 4) { name = "Frame" + i };
            UnityHost.AddResource("Intro", pictures[i]);
        }
        Build(() => Scenes.Obj("Camera up", Object.FindObjectOfType<Camera>().transform));
        var parallax = Scenes.Obj<ParallaxElement>("Far");
        parallax.HorizontalSpeed = 0.5f;
        parallax.VerticalSpeed = 0.25f;
        Transform hill = Scenes.Obj("Hill", parallax.transform, new Vector3(10, 0, 0)).transform;

        // Start: each layer moves back by its distance from the camera times the speed.
        UnityHost.Frame();
        // The hill starts 10 from the camera. Moving it back by 10 × 0.5 = 5 puts it at x 5.
        Assert.Equal(new Vector3(5, 0, 0), hill.position);
        MoveTo(new Vector3(8, 0, 4));
        UnityHost.Frame();
        // After the player moves to (8, 0, 4), the layer sits at (8 × 0.5, 0, 4 × 0.25) = (4, 0,
        // 1), so VerticalSpeed acts on z.
        Assert.Equal(new Vector3(4, 0, 1), parallax.transform.position);

        // One picture about every 1/24 s, then from the first again.
        var video = Scenes.Obj<VideoPlayer>("Video");
        video.gameObject.AddComponent<MeshRenderer>();
        video.imageFolderName = "Intro";
        video.MakeTexture = true;
        video.loop = true;
        var shown = new List<Texture>();
        for (int frame = 0; frame < 12; frame++)
        {
            UnityHost.Frame();
            Texture now = video.GetComponent<MeshRenderer>().material.mainTexture;
            // Only changes of texture are recorded, so each showing counts once. With loop on,
            // Frame0 comes back as the fourth entry.
            if (shown.Count == 0 || shown[shown.Count - 1] != now) shown.Add(now);
        }
        Assert.Equal(new Texture[] { pictures[0], pictures[1], pictures[2], pictures[0] }, shown.GetRange(0, 4));
    }

    [Fact]
    public void Parallax_stays_put_while_the_camera_behind_the_player_stands_still()
    {
        // The camera child sits 6 back on z. With the player standing still, the layer stays at
        // the origin.
        Build(() => Scenes.Obj("Camera up", Object.FindObjectOfType<Camera>().transform, new Vector3(0, 0, -6)));
        var parallax = Scenes.Obj<ParallaxElement>("Far");
        parallax.VerticalSpeed = 0.25f;
        UnityHost.Frames(2);
        Assert.Equal(Vector3.zero, parallax.transform.position);
    }
}

/// <summary>In the example's Level1: what a fight looks like.</summary>
public class FightLookTests : LevelTest
{
    [Fact]
    public void Hit_shows_its_number_slash_art_turns_to_the_aim_and_the_dash_leaves_fading_after_images()
    {
        // The README's run: walk right, then X hits the enemy for 20.
        HoldFor("d", 45);
        UnityHost.Tap("mouse 0");
        UnityHost.Frames(12);

        GameObject number = GameObject.Find("DamageNumber(Clone)");
        DamageNumber digits = number.GetComponent<DamageNumber>();
        // The damage 20 shows as imagesFirst[2] for the 2 and imagesSecond[0] for the 0, with no
        // third digit active.
        Assert.True(digits.imagesFirst[2].activeSelf);
        Assert.True(digits.imagesSecond[0].activeSelf);
        Assert.False(digits.imagesThird[0].activeSelf);
        float z = number.transform.position.z;
        UnityHost.Frame();
        // From one frame to the next, the number's z grows.
        Assert.True(number.transform.position.z > z);

        GameObject slash = GameObject.Find("XSlash(Clone)");
        GameObject art = slash.GetComponent<ChildRotator>().childToRotate;
        Assert.Equal(90f, art.transform.eulerAngles.x, 2);
        // The art lies flat at x 90 and sorts by depth: for z −1.5, (int)(−150) × −1 gives order
        // 150.
        Assert.Equal((int)(art.transform.position.z * 100) * -1, art.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.False(art.GetComponent<TestScript>().enabled);

        UnityHost.Seconds(1f);
        // The number is gone within a second.
        Assert.True(number == null);

        // A dash right: after-images of the right-facing sprite, from alpha 0.5 fading away.
        UnityHost.Hold("d");
        UnityHost.Frames(2);
        UnityHost.Tap("space");
        UnityHost.Frame();
        PostImage image = GameObject.Find("PostImage_r(Clone)").GetComponent<PostImage>();
        // The first after-image starts at alpha 0.5. Twenty frames later it is below 0.4, with at
        // least two after-images present.
        Assert.Equal(0.5f, image.spriteRenderer.color.a, 2);
        UnityHost.Frames(20);
        UnityHost.Release("d");
        Assert.True(Object.FindObjectsOfType<PostImage>().Length >= 2);
        Assert.True(image.spriteRenderer.color.a < 0.4f);
    }
}
