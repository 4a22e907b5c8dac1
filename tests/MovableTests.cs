/*
 * Checks movable props in Level1 by running UnityHost frames and simulated keys. Each test builds
 * its objects through Prop or Scenes, strikes them with Swing or a held direction plus a tap,
 * advances time, and asserts positions, health, time scale or usability. Prop passes a 1×2×2 size
 * to HazardTests.Trap, puts the prop on the wall layer and marks it usable before the test's own
 * callback runs. Harpoon adds the cursor and catch-effect prefabs to props that are aimed. Every
 * object is built before the first input, so each test's order of setup, input and waiting
 * matters.
 */
using UnityEngine;
using Xunit;

/// <summary>Objects that a harpoon (colour 1) hit or a push sets moving, placed in the example's Level1.</summary>
public class MovableTests : LevelTest
{
    /// <summary>A hittable prop on the wall layer, where the player's swings reach it.</summary>
    static T Prop<T>(Vector3 at, System.Action<T> set) where T : HitObject => HazardTests.Trap<T>(at, new Vector3(1, 2, 2), t =>
    {
        // The layer and ifUsable are set before set runs, so a test's callback can still override
        // them; the StoneGarpun test later checks that ifUsable is true again once its slide ends.
        t.gameObject.layer = Scenes.WallLayer;
        t.ifUsable = true;
        set(t);
    });

    /// <summary>
    /// The GarpunShip, GarpunBomb and MineTrack setups do not all call this; the StoneGarpun setup
    /// assigns the same two fields by hand.
    /// </summary>
    static void Harpoon(MoveGarpunBase target)
    {
        target.TargetCursor = Scenes.Prefab("Cursor");
        target.CatchEffect = Scenes.Effect("Catch");
    }

    [Fact]
    public void Harpoon_swing_aims_the_ship_which_flies_through_the_enemy_to_the_wall()
    {
        EnemyController enemy = Arena.StartEnemy;
        // The 25 frames match the wait that Target in the fixture uses for the enemy to spawn.
        // Pausing it then keeps it standing as the ship's target.
        UnityHost.Frames(25);
        enemy.Pause();
        GarpunShip ship = Prop<GarpunShip>(new Vector3(1.5f, 0, 0), s =>
        {
            Harpoon(s);
            s.CollisionMask = Scenes.EnemyMask;
            s.CollisionWallMask = Scenes.WallMask;
            s.HitEffect = Scenes.Effect("ShipHit");
            s.artStat = Scenes.Obj<SpriteRenderer>("Stat", s.transform);
            s.artMove = Scenes.Obj<SpriteRenderer>("Move", s.transform);
            s.bgArt = Scenes.Obj<SpriteRenderer>("Bg", s.transform);
        });
        Scenes.Wall("Far", null, new Vector3(9, 0, 0), new Vector3(1, 2, 10));
        // Two frames of d turn the player right before Y (left shift). With no stick held, the aim
        // and the ship's path then point along +x, through the enemy toward the wall at x 9.
        HoldFor("d", 2);
        UnityHost.Tap("left shift");
        UnityHost.Frames(20);
        // Time slows while the player aims; with no stick held the aim stays to the right.
        Assert.True(Time.timeScale < 1);
        Assert.NotNull(ship.transform.Find("Cursor(Clone)"));
        // While it is aimed, the ship stays at its starting x of 1.5.
        Assert.Equal(1.5f, ship.transform.position.x);

        UnityHost.Seconds(2.5f);
        // After 2.5 s the ship has passed through the enemy, leaving it at 1 HP. The ship has been
        // destroyed, and time scale is back to 1.
        Assert.Equal(1, enemy.GetComponent<HealthEnemy>().CurrentHealth);
        Assert.True(ship == null);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void GarpunBomb_takes_only_colour_1_flies_on_its_push_and_blows_up_in_its_room()
    {
        GameObject cave = Scenes.Obj("Cave");
        GarpunBomb bomb = Prop<GarpunBomb>(new Vector3(2, 0, 0), b =>
        {
            Harpoon(b);
            b.GetComponent<Rigidbody>().isKinematic = false;
            b.transform.SetParent(cave.transform, true);
            b._anima = b.gameObject.AddComponent<Animator>();
            b.BoomObj = Scenes.Prefab("Blast");
            b.lifeTime = 3;
            b.speedMax = 5;
        });
        // A swing without a colour argument leaves time scale at 1, so no aim started; only the Y
        // swing takes.
        Swing(bomb);
        Assert.Equal(1f, Time.timeScale);
        Swing(bomb, "Y");
        UnityHost.Seconds(1.7f);
        // The velocity (5, 0, 0) is speedMax 5 along the push, which is +x from the player's side.
        Assert.Equal(new Vector3(5, 0, 0), bomb.GetComponent<Rigidbody>().velocity);

        // Its life runs on scaled time, slowed while it was aimed.
        UnityHost.Seconds(2.6f);
        Assert.True(bomb == null);
        // The blast is found under Cave, the object the bomb was parented to.
        Assert.NotNull(cave.transform.Find("Blast(Clone)"));
    }

    [Fact]
    public void StoneGarpun_slides_on_its_grid_to_the_wall_and_shoves_the_player_it_meets()
    {
        Arena.StartEnemy.Pause();
        // At z 0.4 the stone starts off its row. One frame later it sits at (5.12, 0, 0), which is
        // 2 × 2.56, with z back to 0.
        StoneGarpun stone = Prop<StoneGarpun>(new Vector3(5, 0, 0.4f), s =>
        {
            s.CollisionWallMask = Scenes.WallMask;
            s.TargetCursor = Scenes.Prefab("Cursor");
            s.CatchEffect = Scenes.Effect("Catch");
        });
        Scenes.Wall("Far", null, new Vector3(16, 0, 0), new Vector3(1, 2, 10));
        UnityHost.Frame();
        Assert.Equal(new Vector3(5.12f, 0, 0), stone.transform.position);
        Swing(stone);
        // Although its cursor prefab is set, a plain swing leaves no cursor on the stone.
        Assert.Null(stone.transform.Find("Cursor(Clone)"));
        // Pushed from the player's side, a little off its row, it goes along x.
        UnityHost.Frames(20);
        // The offset (−1.5, 0, −0.6) puts the player on the stone's −x side, slightly off its row,
        // so the Y push drives it toward +x.
        Player.transform.position = stone.transform.position - new Vector3(1.5f, 0, 0.6f);
        HoldFor("d", 2);
        UnityHost.Tap("left shift");
        UnityHost.Frames(14);

        // At x 9 the player stands in the stone's path. The test expects 20 HP lost (100 to 80)
        // and a shove to z below −0.2.
        Player.transform.position = new Vector3(9, 0, 0);
        UnityHost.Seconds(5);
        Assert.Equal(80, Player._HealthPlayer.CurrentHealth);
        Assert.True(Player.transform.position.z < -0.2f);
        // It stops on the last cell before the wall, usable again.
        Assert.Equal(15.36f, stone.transform.position.x, 2);
        Assert.True(stone.ifUsable);
    }

    [Fact]
    public void MineTrack_rolls_one_segment_per_green_hit_waits_in_its_door_and_ends_at_its_last_point()
    {
        Arena.StartEnemy.Pause();
        // From W0 to W1 the track runs along +x. From W1 to W2 it runs along −z, passing the door
        // at z −11 halfway.
        Transform[] points = { Scenes.Obj("W0", null, new Vector3(0, 0, -8)).transform, Scenes.Obj("W1", null, new Vector3(4, 0, -8)).transform, Scenes.Obj("W2", null, new Vector3(4, 0, -14)).transform };
        MineTrack cart = Prop<MineTrack>(points[0].position, m =>
        {
            m.wayPoints = points;
            m.trackEmpty = Scenes.Obj("Empty", m.transform);
            m.trackFull = Scenes.Obj("Full", m.transform);
        });
        DoorWithAnimaVagonetka door = Zone<DoorWithAnimaVagonetka>("CartDoor", new Vector3(4, 0, -11), d =>
        {
            // The door's non-trigger box of 2 × 2 × 0.5 lies across the second segment. The test
            // expects it to be disabled once the door has opened.
            d.boxCol = Scenes.Box(d.gameObject, new Vector3(2, 2, 0.5f), false);
            d.anima = d.gameObject.AddComponent<Animator>();
            d.CollisionMask = Scenes.WallMask;
            d.ifDoorOpened = false;
        }, new Vector3(2, 2, 1));
        // Only a green (colour 1) hit moves it, one segment at a time.
        Swing(cart);
        Assert.Equal(points[0].position, cart.transform.position);
        Swing(cart, "Y");
        UnityHost.Seconds(1.5f);
        Assert.Equal(points[1].position, cart.transform.position);

        // Its door stops it while it opens; the next hit rolls it on to its end, where it stays.
        Swing(cart, "Y");
        UnityHost.Seconds(1);
        Assert.True(door.ifDoorOpened);
        Assert.False(door.boxCol.enabled);
        Vector3 held = cart.transform.position;
        UnityHost.Seconds(1);
        // The position is unchanged a second later, which shows the cart waits in the doorway
        // instead of rolling on.
        Assert.Equal(held, cart.transform.position);
        Swing(cart, "Y");
        UnityHost.Seconds(1.5f);
        Assert.Equal(points[2].position, cart.transform.position);
        Swing(cart, "Y");
        UnityHost.Seconds(0.5f);
        // A hit at the last waypoint leaves the cart there; there is no segment past W2.
        Assert.Equal(points[2].position, cart.transform.position);
    }

    [Fact]
    public void MovingObject_slides_off_a_swing_and_LinearMove_runs_to_its_end_and_back()
    {
        Arena.StartEnemy.Pause();
        MovingObject crate = null;
        LinearMove mover = null;
        // Build creates the crate (wall layer, solid box, a plain Rigidbody) and the mover before
        // any input.
        UnityHost.Build(() =>
        {
            crate = Scenes.Obj<MovingObject>("Crate", null, new Vector3(1.5f, 0, 0), Scenes.WallLayer);
            Scenes.Box(crate.gameObject, Vector3.one, false);
            crate.gameObject.AddComponent<Rigidbody>();
            mover = Scenes.Obj<LinearMove>("Mover", null, new Vector3(0, 0, -10));
            mover.endPoint = Scenes.Obj("End", null, new Vector3(5, 0, -10)).transform;
        });
        HoldFor("d", 2);
        UnityHost.Tap("mouse 0");
        UnityHost.Frames(15);
        // An X swing from x 1.5 carries the crate past 1.7 within 15 frames. A second later its
        // body is kinematic again.
        Assert.True(crate.transform.position.x > 1.7f);
        UnityHost.Seconds(1);
        Assert.True(crate.m_Rigidbody.isKinematic);

        mover.StartMove();
        float farthest = 0;
        for (int i = 0; i < 15; i++)
        {
            UnityHost.Frame();
            farthest = Mathf.Max(farthest, mover.transform.position.x);
        }
        // A peak between 5 and 5.5 allows for a frame's overshoot past the end point at x 5. An x
        // below the peak shows the mover has turned back.
        Assert.True(farthest >= 5 && farthest <= 5.5f);
        Assert.True(mover.transform.position.x < farthest);
        // Reboot returns the mover to its start, (0, 0, −10).
        mover.Reboot();
        Assert.Equal(new Vector3(0, 0, -10), mover.transform.position);
    }
}
