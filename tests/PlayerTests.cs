/*
 * Plays Level1's player through key holds and taps, frame by frame, and asserts on movement, dash
 * rules, aiming, damage, traps, developer keys and interaction. Most tests first call Target(−8),
 * which parks the start enemy far left with no stamina. The enemy-hit test instead lets the enemy
 * walk up and strike. Dash wraps the hold, tap and release pattern that several tests repeat, and
 * reports whether the Dashing flag was set one frame after the tap. The helpers Press, HoldFor and
 * Player come from the base fixture.
 */
using UnityEngine;
using Xunit;

/// <summary>Move, dash, aim, hits, traps and heals, developer keys, interaction.</summary>
public class PlayerTests : PlayerTest
{
    /// <summary>
    /// This is evaluated on every access, so asserts always read the current player's state object.
    /// </summary>
    static CharacterBehaviorState State => Player.BehaviorState;

    /// <summary>A with a direction held; tells whether the dash started.</summary>
    static bool Dash(string direction)
    {
        // The direction is held two frames before space so that the move input is already
        // registered. Space with no direction does not dash, as the dash test checks.
        UnityHost.Hold(direction);
        UnityHost.Frames(2);
        UnityHost.Tap("space");
        UnityHost.Frame();
        // Dashing is read one frame after the tap, while the dash is still under way.
        bool started = State.Dashing;
        UnityHost.Release(direction);
        // The 14 further frames let the dash finish before the caller continues. The chain test's
        // gaps of 0.5 s and 0.6 s are measured from this point.
        UnityHost.Frames(14);
        return started;
    }

    [Fact]
    public void Keys_walk_the_player_turn_it_and_play_the_run_sound()
    {
        Target(-8f);
        HoldFor("a", 30);
        // A velocity of about −4.2 (compared to one decimal) is the walk speed, and x below −1.8
        // after 30 frames shows real travel. A local scale x of −1 is the left-facing flip.
        Assert.Equal(-4.2f, Player.m_Rigidbody.velocity.x, 1);
        Assert.True(Player.transform.position.x < -1.8f);
        Assert.Equal(-1f, Player.player_obj.transform.localScale.x);
        // The last one-shot on the sound manager's sfx source is the run clip.
        Assert.Equal("snd_ggRun", SoundManager.Instance.sfxSource.lastOneShot.name);

        // Up keeps the facing; with no key the player stands.
        HoldFor("w", 10);
        Assert.True(Player.transform.position.z > 0.5f);
        Assert.Equal(-1f, Player.player_obj.transform.localScale.x);
        UnityHost.Frames(3);
        // Three frames after the keys are released, the velocity is exactly zero.
        Assert.Equal(Vector3.zero, Player.m_Rigidbody.velocity);
    }

    [Fact]
    public void An_attack_holds_the_walk_and_a_wall_stops_it()
    {
        Target(-8f);
        UnityHost.Hold("d");
        UnityHost.Tap("mouse 0");
        UnityHost.Frames(5);
        // Only the swing's lunge moves the player.
        Assert.True(Player.m_Rigidbody.velocity.x < 0.5f);
        UnityHost.Frames(30);
        Assert.Equal(4.2f, Player.m_Rigidbody.velocity.x, 1);
        UnityHost.Release("d");

        // The start room's wall runs along z -3.75.
        HoldFor("s", 70);
        // The player ends between the wall line at −3.75 and −3.3. With stayNoMove set and
        // animator Speed at 0, this shows the wall stopped the walk rather than the key running
        // out.
        Assert.InRange(Player.transform.position.z, -3.75f, -3.3f);
        Assert.True(State.stayNoMove);
        Assert.Equal(0f, Player.m_Animator.GetFloat("Speed"));
    }

    [Fact]
    public void Space_with_a_direction_dashes_leaving_after_images()
    {
        Target(-8f);
        Assert.True(Dash("a"));
        // Starting from x 0, a left dash ends between −6.5 and −4.5. It leaves three PostImage
        // after-images and a DashPoint clone.
        Assert.InRange(Player.transform.position.x, -6.5f, -4.5f);
        Assert.False(State.Dashing);
        Assert.True(State.CanDash);
        Assert.Equal(3, Object.FindObjectsOfType<PostImage>().Length);
        Assert.NotNull(GameObject.Find("DashPoint(Clone)"));

        // Standing still, A does nothing.
        Press("space");
        Assert.False(State.Dashing);
    }

    [Fact]
    public void A_wall_refuses_or_stops_a_dash_and_chained_dashes_wait_the_cooldown()
    {
        Target(-8f);
        Player.transform.position = new Vector3(0, 0, -2.9f);
        // At z −2.9 the wall at −3.75 is too close and the dash is refused. From z −1 the dash
        // starts, and the wall stops it in the same band as the walk test.
        Assert.False(Dash("s"));
        Player.transform.position = new Vector3(0, 0, -1f);
        Assert.True(Dash("s"));
        Assert.InRange(Player.transform.position.z, -3.75f, -3.3f);

        // levelOf_Dash 2: the second dash of a chain starts the cooldown.
        UnityHost.Seconds(1);
        // The one-second wait first lets the earlier dash's chain lapse, so the chain below starts
        // fresh.
        Game.levelOf_Dash = 2;
        Assert.True(Dash("a"));
        Assert.True(Dash("d"));
        // The third dash is refused because the second one (d) started the cooldown. Half a second
        // later a dash works again.
        Assert.False(Dash("a"));
        UnityHost.Seconds(0.5f);
        Assert.True(Dash("a"));
        // 0.5 s without dashing ends the chain: no cooldown after the next dash.
        UnityHost.Seconds(0.6f);
        Assert.True(Dash("d"));
        Assert.True(State.CanDash);
    }

    [Fact]
    public void The_aim_cursor_follows_the_stick_and_keeps_its_last_direction()
    {
        Target(-8f);
        Transform cursor = Game.TargetCursorObj.transform;
        Assert.Same(Player.transform, cursor.parent);
        Assert.Equal(Vector3.right, Game.TargetVector);

        HoldFor("w", 3);
        // Holding w gives the aim (0, 0, 1), so the angle is atan2 of z 1 over x 0, which is 90.
        // The cursor's rotation matches Euler (90, 0, 90).
        Assert.Equal(Vector3.forward, Game.TargetVector);
        Assert.Equal(90f, Game.TargetAngle);
        Assert.True(Quaternion.Angle(Quaternion.Euler(90, 0, 90), cursor.rotation) < 0.1f);
        UnityHost.Frames(5);
        // Five frames after the key is released, the aim is still forward: it keeps its last
        // direction.
        Assert.Equal(Vector3.forward, Game.TargetVector);

        UnityHost.Hold("s");
        HoldFor("a", 3);
        UnityHost.Release("s");
        // Holding s with a gives (−1, 0, −1), and atan2(−1, −1) is −135 degrees.
        Assert.Equal(-135f, Game.TargetAngle, 1);
    }

    [Fact]
    public void The_aim_holds_from_the_end_of_a_swing_until_its_clip_ends()
    {
        Target(-8f);
        UnityHost.Tap("mouse 0");
        UnityHost.Frames(18);
        HoldFor("w", 4);
        // Eighteen frames into the X swing, holding w leaves the aim pointing right.
        Assert.Equal(Vector3.right, Game.TargetVector);
        UnityHost.Frames(10);
        HoldFor("w", 3);
        // Ten frames later the swing's clip has ended, and w turns the aim forward.
        Assert.Equal(Vector3.forward, Game.TargetVector);
    }

    [Fact]
    public void An_enemy_hit_costs_HP_stuns_the_player_and_knocks_it_back()
    {
        // The start room's enemy walks up and strikes: damage 10, stun 0.3 s.
        Transform enemy = Object.FindObjectOfType<EnemyController>().transform;
        while (Player._HealthPlayer.CurrentHealth == 100 && Time.time < 10) UnityHost.Frame();
        Assert.Equal(90, Player._HealthPlayer.CurrentHealth);
        Assert.True(State.IsGettingDemage && State.IsShocked);
        Vector3 hitAt = Player.transform.position;
        // This vector points from the enemy to the player, and the knock-back is expected to move
        // the player along it.
        Vector3 away = hitAt - enemy.position;

        HoldFor("w", 8);
        Vector3 moved = Player.transform.position - hitAt;
        // Even with w held, the player moves less than 0.2, and the positive dot product shows the
        // movement runs along the knock-back.
        Assert.True(Vector3.Dot(moved, away) > 0);
        Assert.True(moved.magnitude < 0.2f);
        UnityHost.Frames(10);
        // Ten frames later the shock has cleared and the player can move freely.
        Assert.False(State.IsShocked);
        Assert.True(State.CanMoveFreely);
    }

    [Fact]
    public void Hits_while_stunned_dashing_or_repeated_are_ignored()
    {
        Target(-8f);
        HealthPlayer health = Player._HealthPlayer;
        // Each call deals 7. Only the first and third calls return true, so health ends at 100 −
        // 14 = 86.
        Assert.True(health.TakeDamage(7, 0.1f, 0.3f, 0));
        UnityHost.Seconds(0.4f);
        // Repeating the second argument 0.1 is refused even after 0.4 s. A new value of 0.2 is
        // taken, and 0.3 straight after it is refused.
        Assert.False(health.TakeDamage(7, 0.1f, 0.3f, 0));
        Assert.True(health.TakeDamage(7, 0.2f, 0.3f, 0));
        Assert.False(health.TakeDamage(7, 0.3f, 0.3f, 0));
        UnityHost.Seconds(0.4f);
        UnityHost.Hold("a");
        UnityHost.Frames(2);
        UnityHost.Tap("space");
        UnityHost.Frame();
        // A call made one frame into a dash is refused.
        Assert.False(health.TakeDamage(7, 0.5f, 0.3f, 0));
        UnityHost.Release("a");
        Assert.Equal(86, health.CurrentHealth);
    }

    [Fact]
    public void A_Kapkan_trap_holds_the_player_for_its_time_turning_and_striking_but_not_walking_or_dashing()
    {
        Target(-8f);
        UnityHost.Build(() =>
        {
            // The trap's box is a player-masked trigger. Two frames after Build, the player has
            // IsClue set.
            var trap = Scenes.Obj<Kapkan>("Kapkan");
            Scenes.Box(trap.gameObject, Vector3.one, true);
            trap.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            trap.CollisionMask = Scenes.PlayerMask;
        });
        UnityHost.Frames(2);
        Assert.True(State.IsClue);
        HoldFor("a", 20);
        // Twenty frames of a leave the player at the origin, yet the sprite flips left. A dash is
        // refused, while X still starts a melee attack.
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.Equal(-1f, Player.player_obj.transform.localScale.x);
        Assert.False(Dash("d"));
        Press("mouse 0");
        Assert.True(State.MeleeAttacking);

        UnityHost.Seconds(1);
        // After a second the hold ends and the Kapkan object is gone, so walking works again.
        Assert.False(State.IsClue);
        Assert.True(GameObject.Find("Kapkan") == null);
        HoldFor("a", 10);
        Assert.True(Player.transform.position.x < -0.5f);
    }

    [Fact]
    public void Developer_keys_fly_heal_level_zoom_arm_teleport_and_reload()
    {
        Target(-8f);
        // O toggles fly mode. The player stays at x 0 while PlayerFly travels about 4 to the
        // right, and toggling off moves the player to where the flier stopped.
        Press("o");
        Assert.True(Game.ifFlyMode);
        HoldFor("d", 30);
        Assert.Equal(0f, Player.transform.position.x);
        Vector3 flier = Game.PlayerFly.transform.position;
        Assert.InRange(flier.x, 3.5f, 4.5f);
        Press("o");
        Assert.False(Game.ifFlyMode);
        Assert.Equal(flier, Player.transform.position);

        Player._HealthPlayer.CurrentHealth = 50;
        // G restores health from 50 to 100 within 30 frames. Z sets the camera size to 3, L sets
        // attack level 1 and unlocks XXA, BBA and YXX, and 0 makes three weapons usable.
        Press("g");
        UnityHost.Frames(30);
        Assert.Equal(100, Player._HealthPlayer.CurrentHealth);
        Press("z");
        Assert.Equal(3, Game.Camera.Size);
        Press("l");
        Assert.Equal(1, Game.levelOf_Attack3);
        Assert.True(Game.XXA && Game.BBA && Game.YXX);
        Press("0");
        Assert.Equal(3, Game.weaponsToUse);
        Game.DebugTeleportPoss = new[] { Scenes.Obj("Point", null, new Vector3(2, 0, 3)).transform };
        // Key 1 teleports the player to the first entry of DebugTeleportPoss, (2, 0, 3).
        Press("1");
        Assert.Equal(new Vector3(2, 0, 3), Player.transform.position);

        GameManager old = Game;
        // The = key reloads. The old GameManager compares equal to null once destroyed, and a new
        // instance is found.
        Press("=");
        Assert.True(old == null);
        Assert.NotNull(Game);
    }

    [Fact]
    public void A_on_the_registered_object_holds_it_and_the_release_lets_go_with_the_prompt_icon_shown_inside()
    {
        Target(-8f);
        GetWeapon pickup = null;
        MGZoneBase puzzle = null;
        UnityHost.Build(() =>
        {
            // The puzzle zone at (6, 0, 2) and the pickup at (−3, 0, 0) are both player-masked
            // 2×2×2 triggers. The pickup grants weapon 2.
            puzzle = Scenes.Obj<MGZoneBase>("PuzzleZone", null, new Vector3(6, 0, 2));
            Scenes.Box(puzzle.gameObject, new Vector3(2, 2, 2), true);
            puzzle.CollisionMask = Scenes.PlayerMask;
            pickup = Scenes.Obj<GetWeapon>("Weapon", null, new Vector3(-3, 0, 0));
            Scenes.Box(pickup.gameObject, new Vector3(2, 2, 2), true);
            pickup.CollisionMask = Scenes.PlayerMask;
            pickup.iconAnima = Scenes.Obj<Animator>("Icon", pickup.transform);
            pickup.artLive = Scenes.Obj("Art", pickup.transform);
            pickup.powerIn = Scenes.Prefab("PowerIn");
            pickup.powerEnd = Scenes.Prefab("PowerEnd");
            pickup.weaponToGet = 2;
        });
        UnityHost.Frame();
        // The pickup's icon is hidden until the player reaches it.
        Assert.False(pickup.iconAnima.gameObject.activeSelf);

        HoldFor("a", 40);
        // After 40 frames of a the player stands in the pickup. It has registered as the
        // interactive object and turned its icon on with IfOn set.
        Assert.Same(pickup, Game.GetInteractiveObject());
        Assert.True(pickup.iconAnima.gameObject.activeSelf && pickup.iconAnima.GetBool("IfOn"));
        // A held: DoIt, not a dash; released: ReleaseIt.
        UnityHost.Hold("a");
        UnityHost.Hold("space");
        UnityHost.Frames(10);
        // While an object is registered, space held with a does not dash. Instead it enters the
        // dialogue state and spawns PowerIn.
        Assert.False(State.Dashing);
        Assert.True(State.InDialogueZone);
        Assert.NotNull(GameObject.Find("PowerIn(Clone)"));
        UnityHost.Release("space");
        UnityHost.Release("a");
        UnityHost.Frame();
        // Releasing both keys leaves the dialogue state, and weaponsToUse is 1.
        Assert.False(State.InDialogueZone);
        Assert.Equal(1, Game.weaponsToUse);

        HoldFor("d", 40);
        // Walking away unregisters the pickup and clears IfOn, and space with a direction dashes
        // again.
        Assert.Null(Game.GetInteractiveObject());
        Assert.False(pickup.iconAnima.GetBool("IfOn"));
        Assert.True(Dash("d"));

        // A puzzle zone registers itself too, and takes A's release.
        HoldFor("w", 20);
        // Moving up brings the player into the puzzle zone. The last press has no assert after it,
        // so the test passes if the press completes.
        Assert.Same(puzzle, Game.GetInteractiveObject());
        Press("space");
    }
}
