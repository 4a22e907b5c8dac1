/*
 * Places hazards and breakables in Level1 beside the player or the start room's enemy, then checks
 * the damage, pushes, timing and removal they cause. Trap builds each hazard through Zone with a
 * kinematic Rigidbody and a NavMeshObstacle. Plate puts a pressure button under the player that
 * raises a GroundPeak, and Calm pauses the start room's enemy so that only the placed hazard
 * changes the player's health. Breakables are parented under the StartRoom DreamRoomManager, and a
 * restart after the player's death puts them back whole. Health is read after exact frame or
 * second counts, so each expected number follows from the hazard's timers and damage set in its
 * lambda.
 */
using UnityEngine;
using Xunit;

/// <summary>Hazards and breakables placed in the example's Level1, around the player.</summary>
public class HazardTests : LevelTest
{
    /// <summary>
    /// Read through Player on each access, so it follows the current player.
    /// </summary>
    static HealthPlayer Hp => Player._HealthPlayer;

    /// <summary>The start room's enemy holds still, so it neither fights nor spawns.</summary>
    static void Calm() => Arena.StartEnemy.Pause();

    /// <summary>
    /// The offset is taken from the player's position when it is called, so hazards placed after a
    /// push land relative to where the player now stands.
    /// </summary>
    static Vector3 Beside(float x) => Player.transform.position + new Vector3(x, 0, 0);

    /// <summary>
    /// A hazard as its prefab holds it: a zone (none for a zero size) with a kinematic body, so that
    /// it meets the enemies' bodies too, and a navmesh obstacle; set runs before it wakes.
    /// </summary>
    public static T Trap<T>(Vector3 at, Vector3 size, System.Action<T> set) where T : Component => Zone<T>(typeof(T).Name, at, t =>
    {
        // A kinematic body is not moved by gravity or collisions, so the hazard stays where it is
        // placed or where its own script moves it.
        t.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        // Each hazard also carries a NavMeshObstacle, as its prefab does.
        t.gameObject.AddComponent<UnityEngine.AI.NavMeshObstacle>();
        set(t);
    }, size);

    /// <summary>A floor plate under the player that raises the spikes while it is pressed.</summary>
    static void Plate(GroundPeak peak) => Zone<GroundButton>("Plate", Player.transform.position, b =>
    {
        // The plate drives only this one set of spikes.
        b.targets = new[] { peak };
        // Both Up and Down child objects are given, so the button has something to switch between
        // when it is pressed and released.
        b.butUp = Scenes.Obj("Up", b.transform);
        b.butDown = Scenes.Obj("Down", b.transform);
    }, Vector3.one);

    /// <summary>
    /// Four separate sprites are compared by reference with Assert.Same, so the index shows which
    /// crack state is on: 0 whole through 3 broken.
    /// </summary>
    static Sprite[] Art() => new[] { Sprite.Create(null, default, default), Sprite.Create(null, default, default), Sprite.Create(null, default, default), Sprite.Create(null, default, default) };

    [Fact]
    public void Lava_burns_the_player_walking_in_until_it_dies_out()
    {
        Calm();
        // The box spans z from -4 to -1, so holding "s" for 20 frames walks the player into it.
        LavaZone lava = Trap<LavaZone>(new Vector3(0, 0, -2.5f), new Vector3(4, 2, 3), l =>
        {
            l.Damage = 5;
            l.EndTimer = 2;
        });
        HoldFor("s", 20);
        // At most 85 health after this second means at least three burns of 5.
        UnityHost.Seconds(1);
        // It hits again each time its box comes back on, every 0.3 s.
        Assert.True(Hp.CurrentHealth <= 85);

        UnityHost.Seconds(1);
        // The lava's EndTimer of 2 s has run out and its object is destroyed; Unity's == null is
        // true for a destroyed object.
        Assert.True(lava == null);
        int left = Hp.CurrentHealth;
        UnityHost.Seconds(0.5f);
        // No damage comes after the lava is gone.
        Assert.Equal(left, Hp.CurrentHealth);
    }

    [Fact]
    public void Saw_spikes_and_laser_hurt_the_player_and_saw_and_spikes_push_it_off()
    {
        Calm();
        // The saw runs between two points 2 units left and right of the player, so it is bound to
        // pass through the player.
        MoveSaw saw = Trap<MoveSaw>(Beside(-2), new Vector3(1, 2, 1), s =>
        {
            s.Damage = 10;
            s.KnockBackForce = 20;
            s.speed = 0.05f;
            s.p1 = Scenes.Obj("P1", null, Beside(-2)).transform;
            s.p2 = Scenes.Obj("P2", null, Beside(2)).transform;
        });
        // Waits up to one second for the first hit, then expects exactly 10 damage.
        for (int i = 0; i < 60 && Hp.CurrentHealth == 100; i++) UnityHost.Frame();
        Assert.Equal(90, Hp.CurrentHealth);
        UnityHost.Frames(10);
        // The knockback of 20 carries the player past x = 0.3 within 10 frames.
        Assert.True(Player.transform.position.x > 0.3f);
        float farthest = -10;
        for (int i = 0; i < 80; i++)
        {
            UnityHost.Frame();
            // Tracks the largest x the saw reaches over 80 frames.
            farthest = Mathf.Max(farthest, saw.transform.position.x);
        }
        // It turned within half a unit of its far end.
        Assert.Equal(1.5f, farthest, 1);
        // Having fallen more than half a unit below its farthest point, the saw is shown to be
        // moving back toward P1.
        Assert.True(saw.transform.position.x < farthest - 0.5f);
        // The saw is removed so that it cannot hit during the spike checks below.
        Object.Destroy(saw.gameObject);

        // Spikes hurt only once their clip has raised them.
        GroundPeak peak = Trap<GroundPeak>(Beside(-0.5f), new Vector3(2, 2, 2), p =>
        {
            p.DamagePlayer = 20;
            p.anima = p.gameObject.AddComponent<Animator>();
        });
        // Health after the saw is the baseline for the spike and laser damage.
        int hp = Hp.CurrentHealth;
        Plate(peak);
        UnityHost.Frames(2);
        Assert.True(peak.anima.GetBool("ifOpen"));
        // ifOpen is set on the animator, but no damage comes until the clip's "up" event.
        Assert.Equal(hp, Hp.CurrentHealth);
        float x = Player.transform.position.x;
        // UnityHost stands in for the clip by sending its animation event with "up", as the raised
        // spikes would.
        UnityHost.AnimationEvent(peak.gameObject, "DoSomeAnimaEvent", "up");
        UnityHost.Frames(5);
        Assert.Equal(hp - 20, Hp.CurrentHealth);
        // The spikes push the player more than one unit to the right, away from them.
        Assert.True(Player.transform.position.x > x + 1);

        // 30 frames let the spikes' blow fade before the laser is placed.
        UnityHost.Frames(30);
        Laser laser = null;
        // Built inside UnityHost.Build so the mask and damage are set before the laser wakes.
        UnityHost.Build(() =>
        {
            laser = Scenes.Obj<Laser>("Beam", Scenes.Obj("Caster").transform);
            // A 20-unit-long trigger box stands in for the beam.
            Scenes.Box(laser.gameObject, new Vector3(2, 2, 20), true);
            laser.CollisionMask = Scenes.PlayerMask;
            laser.Damage = 15;
        });
        // The beam is moved onto the player after it has woken.
        laser.transform.position = Player.transform.position;
        UnityHost.Frames(5);
        // 20 from the spikes plus 15 from the laser gives hp - 35.
        Assert.Equal(hp - 35, Hp.CurrentHealth);
    }

    [Fact]
    public void Hazards_hit_an_enemy_in_their_own_colour_and_push_it()
    {
        EnemyController enemy = Arena.StartEnemy;
        HealthEnemy health = enemy.GetComponent<HealthEnemy>();
        // 25 frames pass before the enemy's hit colour is set to 0.
        UnityHost.Frames(25);
        enemy.SetHitColor(0);

        // Spikes deal no colour: nothing is taken from an enemy of colour 0, but it is pushed.
        GroundPeak peak = Trap<GroundPeak>(enemy.transform.position + new Vector3(-0.5f, 0, 0), new Vector3(2, 2, 2), p =>
        {
            p.CollisionMask = Scenes.EnemyMask;
            p.Damage = 10;
            p.anima = p.gameObject.AddComponent<Animator>();
            p.HitEffect = Scenes.Effect("PeakHit");
        });
        Plate(peak);
        UnityHost.Frames(2);
        UnityHost.AnimationEvent(peak.gameObject, "DoSomeAnimaEvent", "up");
        UnityHost.Frame();
        // Health stays at 60: the spikes deal no colour, so a colour 0 enemy loses nothing to
        // them.
        Assert.Equal(60, health.CurrentHealth);
        // A positive x impulse pushes the enemy right, away from spikes placed half a unit to its
        // left.
        Assert.True(enemy.ImpulseForce.x > 0);

        // A saw cuts in colour 0: half again.
        Trap<MoveSaw>(enemy.transform.position, new Vector3(1, 2, 1), s =>
        {
            s.CollisionMask = Scenes.EnemyMask;
            s.Damage = 10;
            s.p1 = Scenes.Obj("P1", null, enemy.transform.position).transform;
            // P2 lies 5 units along z, so the saw moves away from the enemy after the first cut.
            s.p2 = Scenes.Obj("P2", null, enemy.transform.position + new Vector3(0, 0, 5)).transform;
            s.HitEffect = Scenes.Effect("SawHit");
        });
        UnityHost.Frames(2);
        // Matching colour 0 adds half again: 10 + 5 = 15, and 60 - 15 = 45.
        Assert.Equal(45, health.CurrentHealth);
    }

    [Fact]
    public void FireSled_puts_out_its_fire_and_particles_after_its_life()
    {
        Calm();
        FireSled sled = Trap<FireSled>(new Vector3(0, 0, -6), new Vector3(2, 2, 2), s =>
        {
            // The lava's own EndTimer of 10 s is far longer than the sled's 0.5 s lifeTime, so the
            // sled is what ends the fire here.
            LavaZone lava = s.gameObject.AddComponent<LavaZone>();
            lava.CollisionMask = Scenes.PlayerMask;
            lava.Damage = 5;
            lava.EndTimer = 10;
            s.lifeTime = 0.5f;
            Scenes.Obj<ParticleSystem>("Flame", s.transform);
            Scenes.Obj<ParticleSystem>("Smoke", s.transform);
        });
        // 0.6 s is past the 0.5 s lifeTime, so the hit zone is off and neither Flame nor Smoke
        // emits.
        UnityHost.Seconds(0.6f);
        Assert.False(sled.GetComponent<LavaZone>().ifEnableHitZone);
        Assert.All(sled.GetComponentsInChildren<ParticleSystem>(), p => Assert.False(p.emission.enabled));
        Player.transform.position = sled.transform.position;
        UnityHost.Frames(30);
        // Standing in the sled for 30 frames deals no damage once it has been put out.
        Assert.Equal(100, Hp.CurrentHealth);
        UnityHost.Seconds(3);
        // The sled object is destroyed within 3 more seconds.
        Assert.True(sled == null);
    }

    [Fact]
    public void FireTail_burns_the_player_in_cycles_and_fades_away()
    {
        Calm();
        FireTail tail = Trap<FireTail>(Player.transform.position, new Vector3(2, 2, 2), t =>
        {
            t.Damage = 3;
            t.removeTime = 1.5f;
            t.spriteRenderer = t.gameObject.AddComponent<SpriteRenderer>();
        });
        // The tail burns 3 on the first frame the player is inside.
        UnityHost.Frame();
        Assert.Equal(97, Hp.CurrentHealth);
        UnityHost.Seconds(1.1f);
        // Two more cycles within 1.1 s: 97 - 3 - 3 = 91.
        Assert.Equal(91, Hp.CurrentHealth);
        // Alpha below 1 shows the sprite fading before removal.
        Assert.True(tail.spriteRenderer.color.a < 1);
        UnityHost.Seconds(0.5f);
        // 1.6 s in all is past removeTime 1.5, so the tail is destroyed.
        Assert.True(tail == null);
    }

    [Fact]
    public void GroundGorelka_burns_the_player_twice_a_second_until_it_steps_off()
    {
        Calm();
        Trap<GroundGorelka>(Player.transform.position, new Vector3(2, 2, 2), g =>
        {
            g.Damage = 2;
        });
        UnityHost.Frame();
        // The first burn of 2 lands on the first frame.
        Assert.Equal(98, Hp.CurrentHealth);
        UnityHost.Seconds(1.05f);
        // Two more burns in 1.05 s, one each half second: 98 - 2 - 2 = 94.
        Assert.Equal(94, Hp.CurrentHealth);
        Player.transform.position = new Vector3(0, 0, -10);
        UnityHost.Seconds(1);
        // Once the player is moved off the burner, health stays at 94.
        Assert.Equal(94, Hp.CurrentHealth);
    }

    [Fact]
    public void Bombs_hurt_once_landed_or_gone_off_and_leave_what_follows()
    {
        Calm();
        WallHP wall = null;
        UnityHost.Build(() =>
        {
            // The rock is on the wall layer, which the bomb's mask below includes.
            wall = Scenes.Obj<WallHP>("Rock", null, Beside(1), Scenes.WallLayer);
            Scenes.Box(wall.gameObject, Vector3.one, false);
        });
        // The bomb starts 3 units up, so it hurts nothing until it lands.
        Trap<FallenBomb>(Beside(0.5f) + new Vector3(0, 3, 0), new Vector3(3, 2, 3), b =>
        {
            b.CollisionMask = Scenes.PlayerMask | Scenes.WallMask;
            b.Damage = 10;
            b.DamageToWall = 15;
        });
        UnityHost.Frames(10);
        // After 10 frames the bomb is still falling, so no damage has been dealt.
        Assert.Equal(100, Hp.CurrentHealth);
        UnityHost.Frames(10);
        Assert.Equal(90, Hp.CurrentHealth);
        // DamageToWall 15 is taken from the rock: 40, as a WallHP starts in the crack fact, less
        // 15 is 25.
        Assert.Equal(25, wall.CurrentHealth);

        // 30 frames let the first blow fade before the timer bomb is placed.
        UnityHost.Frames(30);
        TimerBomb timer = Trap<TimerBomb>(Beside(-1), new Vector3(3, 2, 3), b =>
        {
            b.Damage = 10;
            b.BoomTimer = 0.5f;
            b.EndTimer = 1;
            b.objectAfterDestroy = Scenes.Prefab("Smoke");
        });
        UnityHost.Seconds(0.4f);
        // At 0.4 s the 0.5 s BoomTimer has not run out, so health is unchanged.
        Assert.Equal(90, Hp.CurrentHealth);
        float x = Player.transform.position.x;
        UnityHost.Seconds(0.2f);
        Assert.Equal(80, Hp.CurrentHealth);
        // At 0.6 s the bomb has gone off: 10 damage and a push of more than one unit to the right.
        Assert.True(Player.transform.position.x > x + 1);
        UnityHost.Seconds(0.5f);
        Assert.True(timer == null);
        // Past EndTimer 1 the bomb is destroyed and leaves a clone of its Smoke prefab.
        Assert.NotNull(GameObject.Find("Smoke(Clone)"));
    }

    [Fact]
    public void RadiusBomb_flies_to_where_the_player_stood_and_blasts_there()
    {
        Calm();
        // The target is the player's position when the bomb is placed.
        Vector3 target = Player.transform.position;
        // A zero size gives no box; the sphere of radius 1.5 added below is the blast zone
        // instead.
        RadiusBomb bomb = Trap<RadiusBomb>(Beside(-3), Vector3.zero, b =>
        {
            var sphere = b.gameObject.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 1.5f;
            b.radiusObj = Scenes.Obj("Radius", b.transform);
            b.anima = Scenes.Obj("Anim", b.transform);
            b.anima.AddComponent<Animator>();
            b.HitEffect = Scenes.Effect("Blast");
        });
        UnityHost.Seconds(0.6f);
        Assert.True(Vector3.Distance(target, bomb.transform.position) < 0.2f);
        Assert.True(bomb.radiusObj.activeSelf);
        // After 0.6 s the bomb sits within 0.2 of the target with its radius shown, but it has
        // dealt no damage yet.
        Assert.Equal(100, Hp.CurrentHealth);

        UnityHost.Seconds(1);
        // One second later the blast has taken 10 health.
        Assert.Equal(90, Hp.CurrentHealth);
        UnityHost.Seconds(0.5f);
        Assert.True(bomb == null);
    }

    [Fact]
    public void WallHP_shows_its_cracks_breaks_with_its_drops_and_comes_back_when_its_room_reboots()
    {
        Calm();
        Sprite[] art = Art();
        WallHP wall = null;
        DisableAfterDeath drops = null;
        UnityHost.Build(() =>
        {
            // Parented under the StartRoom room, so the room's reboot on restart restores the
            // wall.
            wall = Scenes.Obj<WallHP>("Crack", Arena.Named<DreamRoomManager>("StartRoom").transform, new Vector3(0, 0, -3), Scenes.WallLayer);
            wall.inSprite = wall.gameObject.AddComponent<SpriteRenderer>();
            wall.ArtStates = art;
            wall.colorToHit = 2;
            drops = wall.gameObject.AddComponent<DisableAfterDeath>();
            drops.someCollider = Scenes.Box(wall.gameObject, Vector3.one, false);
            drops.someNavMesh = wall.gameObject.AddComponent<UnityEngine.AI.NavMeshObstacle>();
            drops.someArt = Scenes.Obj("Art", wall.transform);
            drops.spawnObj = Scenes.Obj("Rubble", wall.transform);
            // The rubble starts inactive and only appears when the wall breaks.
            drops.spawnObj.SetActive(false);
            wall.gameObject.AddComponent<PieceAfterDeath>().spawnObj = Scenes.Prefab("Piece");
            wall.gameObject.AddComponent<SpawnAfterDeath>().spawnObj = Scenes.Prefab("Smoke");
        });
        // Only X (colour 2) counts, 20 of its 40 a hit; the second breaks it.
        Swing(wall, "Y");
        // A Y swing is colour 1, which does not match colourToHit 2, so health stays 40.
        Assert.Equal(40, wall.CurrentHealth);
        Swing(wall);
        // The first X hit leaves 20 of 40, and the crack sprite moves to art[1].
        Assert.Same(art[1], wall.inSprite.sprite);
        Swing(wall);
        // The second hit leaves 0: art[3], and the listed drop changes follow.
        Assert.Same(art[3], wall.inSprite.sprite);
        Assert.True(drops.someCollider.isTrigger);
        Assert.False(drops.someNavMesh.enabled || drops.someArt.activeSelf);
        Assert.True(drops.spawnObj.activeSelf);
        // The Piece prefab's clone is spawned at the wall's own position.
        Assert.Equal(wall.transform.position, GameObject.Find("Piece(Clone)").transform.position);
        Assert.NotNull(GameObject.Find("Smoke(Clone)"));

        // The player dies and restarts: the start room reboots and the wall is whole again.
        Hp.TakeDamage(1000, 0.5f, 0, -1);
        UnityHost.Seconds(2);
        Press("Submit");
        Assert.Same(art[0], wall.inSprite.sprite);
        Assert.Equal(40, wall.CurrentHealth);
        Assert.False(drops.someCollider.isTrigger || drops.spawnObj.activeSelf);
        // After the reboot the collider is solid again, the obstacle and art are back, and the
        // rubble is hidden.
        Assert.True(drops.someNavMesh.enabled && drops.someArt.activeSelf);
    }

    [Fact]
    public void Cristal_breaks_after_its_numOfHits_and_is_whole_after_a_restart_and_CristalBomb_blows_up_after_its_last()
    {
        Calm();
        Game.weaponsToUse = 2;
        Sprite[] art = Art();
        Cristal cristal = null;
        CristalBomb bomb = null;
        UnityHost.Build(() =>
        {
            cristal = Scenes.Obj<Cristal>("Cristal", Arena.Named<DreamRoomManager>("StartRoom").transform, new Vector3(0, 0, -3), Scenes.WallLayer);
            Scenes.Box(cristal.gameObject, Vector3.one, false);
            cristal.navMeshObst = cristal.gameObject.AddComponent<UnityEngine.AI.NavMeshObstacle>();
            cristal.inSprite = Scenes.Obj<SpriteRenderer>("Art", cristal.transform);
            cristal.inSprite.gameObject.AddComponent<TestScript>();
            cristal.ArtStates = art;
            // With two hits to break, the first hit shows art[2] and the second shows art[3] and
            // turns off the collider and obstacle.
            cristal.numOfHits = 2;
            bomb = Scenes.Obj<CristalBomb>("CristalBomb", null, new Vector3(2, 0, -3), Scenes.WallLayer);
            Scenes.Box(bomb.gameObject, Vector3.one, false);
            bomb.anima = bomb.gameObject.AddComponent<Animator>();
            bomb.ifUsable = true;
            // The bomb needs two counted hits and matches colour 2.
            bomb.numOfHits = 2;
            bomb.colorNum = 2;
            bomb.destroyTimer = 1;
            bomb.boomSpawnObj = Scenes.Prefab("Boom");
        });
        Swing(cristal);
        Assert.Same(art[2], cristal.inSprite.sprite);
        Swing(cristal);
        Assert.Same(art[3], cristal.inSprite.sprite);
        Assert.False(cristal.GetComponent<BoxCollider>().enabled);
        Assert.False(cristal.navMeshObst.enabled);

        // The player dies and restarts: the start room reboots and the crystal is whole again.
        Hp.TakeDamage(1000, 0.5f, 0, -1);
        UnityHost.Seconds(2);
        Press("Submit");
        Assert.Same(art[0], cristal.inSprite.sprite);
        Assert.True(cristal.GetComponent<BoxCollider>().enabled);
        Assert.True(cristal.navMeshObst.enabled);
        // After the reboot the art's TestScript reads ifSort as true.
        Assert.True(cristal.inSprite.GetComponent<TestScript>().ifSort);
        Swing(cristal);
        // The crack count starts over: one hit shows art[2] again.
        Assert.Same(art[2], cristal.inSprite.sprite);

        // The bomb takes colour 0 (B) and its own colour (X) only.
        Swing(bomb, "Y");
        Swing(bomb, "B");
        // Y is not counted and B is only the first of two hits, so ifBoom is still false.
        Assert.False(bomb.anima.GetBool("ifBoom"));
        Swing(bomb);
        UnityHost.Frames(26);
        // The X hit is the second counted one, and ifBoom is set within 14 + 26 frames.
        Assert.True(bomb.anima.GetBool("ifBoom"));
        UnityHost.Seconds(0.6f);
        Assert.True(bomb == null);
        // The bomb object is destroyed and a clone of its Boom prefab is left in the scene.
        Assert.NotNull(GameObject.Find("Boom(Clone)"));
    }
}
