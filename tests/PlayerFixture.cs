using UnityEngine;
using UnityEngine.AI;

/// <summary>Level1 with helpers to ready the start room's enemy as a target and to press button sequences.</summary>
public abstract class PlayerTest : LevelTest
{
    /// <summary>The start room's enemy, spawned, standing at x on the player's line, never attacking, with 1000 HP.</summary>
    protected static HealthEnemy Target(float x)
    {
        var enemy = Object.FindObjectOfType<EnemyController>();
        if (!enemy.State.IsSpawned) UnityHost.Frames(25);
        enemy.GetComponent<NavMeshAgent>().speed = 0;
        enemy.Stamina = 0;
        enemy.Parameters.StaminaRegenSpeed = 0;
        enemy.transform.position = new Vector3(x, 0, 0);
        var health = enemy.GetComponent<HealthEnemy>();
        health.CurrentHealth = 1000;
        return health;
    }

    /// <summary>Presses buttons 20 frames apart: X, Y, B; A with a direction key held, a (A) standing still.</summary>
    protected static void Combo(string buttons, string direction = "d")
    {
        foreach (char c in buttons)
        {
            if (c == 'A')
            {
                UnityHost.Hold(direction);
                UnityHost.Frames(2);
            }
            UnityHost.Tap(c == 'X' ? "mouse 0" : c == 'Y' ? "left shift" : c == 'B' ? "mouse 1" : "space");
            UnityHost.Frame();
            UnityHost.Release(direction);
            UnityHost.Frames(19);
        }
    }
}

/// <summary>
/// The finisher and spell prefabs the example's player has none of, set as the inspector would:
/// combosRules[i] spawns combos[i] (YYA only dashes), Magic[1] and Magic[2] are the casts of A
/// after XX and BB, kick is the kick. Spells are triggers with a kinematic body that hit enemies
/// and stop at walls; the FallenWall drops a MagicHitSphere when it lands.
/// </summary>
public static class PlayerSpells
{
    public static void Give(CharacterMelee melee)
    {
        Ice_1 claw = Spell<Ice_1>("Claw", Vector3.one);
        claw.speed = 2f;
        FireBall ball = Spell<FireBall>("FireBall", Vector3.one);
        ball.speed = 6f;
        Fire_1 shot = Spell<Fire_1>("Fire_1", Vector3.one);
        shot.boomEffect = Scenes.Effect("FireBoom");
        // way grows by speed squared a frame: 0.01, so maxWay 0.25 is 25 frames; the light body
        // makes the 0.1 impulse 8 units a second.
        shot.speed = 0.1f;
        shot.maxWay = 0.25f;
        shot.GetComponent<Rigidbody>().isKinematic = false;
        shot.GetComponent<Rigidbody>().mass = 0.0125f;
        FallenWall wall = Spell<FallenWall>("FallenWall", new Vector3(2.56f, 2f, 0.5f));
        wall.gameObject.layer = Scenes.WallLayer;
        wall.speed = 40f;
        wall.LiveTimer = 2f;
        wall.coll = wall.GetComponent<Collider>();
        wall.navMeshObst = wall.gameObject.AddComponent<NavMeshObstacle>();
        wall.wallArt = Scenes.Obj("art", wall.transform);
        var bomb = Scenes.Prefab<MagicHitSphere>("HitSphere");
        bomb.gameObject.AddComponent<SphereCollider>().radius = 2f;
        bomb.GetComponent<SphereCollider>().isTrigger = true;
        bomb.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        bomb.CollisionMask = Scenes.EnemyMask;
        wall.Bomb = bomb.gameObject;
        Frost_x4 ring = Spell<Frost_x4>("Frost_x4", Vector3.zero);
        ring.gameObject.AddComponent<SphereCollider>().radius = 3f;
        ring.GetComponent<SphereCollider>().isTrigger = true;

        melee.combosRules = new[] { "XXB", "XXA", "BBA", "YYA", "XXY", "YXX", "YBB", "XXX", "BBB", "BBX" };
        melee.combos = new[]
        {
            claw.gameObject, ball.gameObject, shot.gameObject, null, Spell<Frost>("Frost", new Vector3(2, 2, 2)).gameObject,
            ring.gameObject, Spell<PreHit>("PreHit", new Vector3(2, 2, 2)).gameObject,
            Spell<RadiusBoom>("RadiusBoom", new Vector3(3, 2, 3)).gameObject, wall.gameObject,
            Spell<GraviOnGround>("Gravi", new Vector3(4, 2, 4)).gameObject
        };
        melee.Magic = new[]
        {
            null, Spell<FireOnGround>("FireOnGround", new Vector3(3, 2, 3)).gameObject,
            Spell<FrostOnGround>("FrostOnGround", new Vector3(3, 2, 3)).gameObject
        };
        melee.kick = Spell<Kick>("Kick", new Vector3(2, 2, 2)).gameObject;
    }

    static T Spell<T>(string name, Vector3 box) where T : BaseMagic
    {
        var spell = Scenes.Prefab<T>(name);
        if (box != Vector3.zero) Scenes.Box(spell.gameObject, box, true);
        spell.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        spell.CollisionMask = Scenes.EnemyMask;
        spell.CollisionWallMask = Scenes.WallMask;
        spell.HitEffect = Scenes.Effect(name + "Hit");
        spell.anima = Scenes.Obj("anima", spell.transform);
        return spell;
    }
}
