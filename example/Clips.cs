using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine's clip playback, which the stand-in Animator does not do: watches the animator's
/// parameters as its state machine would and sends the animation events of the clip that starts,
/// frame by frame. A new clip drops the events the old one had left.
/// </summary>
public abstract class ClipEvents : MonoBehaviour
{
    protected Animator animator;
    readonly List<(int frame, string function, object argument)> pending = new List<(int, string, object)>();
    int frame;
    bool dead;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    protected void Play(params (int frame, string function, object argument)[] events)
    {
        pending.Clear();
        frame = 0;
        pending.AddRange(events);
    }

    /// <summary>Takes a trigger, as a transition does.</summary>
    protected bool Take(string trigger)
    {
        if (!animator.GetBool(trigger)) return false;
        animator.ResetTrigger(trigger);
        return true;
    }

    protected abstract void Watch();

    void LateUpdate()
    {
        if (animator.speed <= 0 || Time.deltaTime <= 0) return;
        // The death state takes over from whatever clip was playing.
        bool nowDead = animator.GetBool("isDead");
        if (nowDead && !dead) pending.Clear();
        dead = nowDead;
        Watch();
        frame++;
        foreach (var e in pending.ToArray())
        {
            if (e.frame != frame) continue;
            if (e.argument == null) gameObject.SendMessage(e.function, SendMessageOptions.DontRequireReceiver);
            else gameObject.SendMessage(e.function, e.argument, SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// <summary>The player's attack, spell and kick clips.</summary>
public sealed class PlayerClips : ClipEvents
{
    bool attacking;
    bool kicking;
    int combo;

    protected override void Watch()
    {
        bool nowAttacking = animator.GetBool("MeleeAttacking");
        int nowCombo = animator.GetInteger("ComboNum");
        if (nowAttacking && nowCombo > 0 && (!attacking || nowCombo != combo))
        {
            Play((3, "AddStep", null), (6, "HitStartEvent", null), (12, "HitEndEvent", null), (16, "EndOfAttack", null), (28, "EndOfAnima", nowCombo));
        }
        attacking = nowAttacking;
        combo = nowCombo;

        if (Take("MagicTrigger"))
        {
            Play((10, "addMagic", null), (24, "EndOfMagicAnima", null));
        }
        bool nowKicking = animator.GetBool("Kicking");
        if (nowKicking && !kicking)
        {
            Play((8, "addKick", null), (20, "EndOfKickAnima", null));
        }
        kicking = nowKicking;
    }
}

/// <summary>A melee enemy's spawn, attack and hit clips.</summary>
public sealed class EnemyClips : ClipEvents
{
    bool attacking;

    void OnEnable()
    {
        attacking = false;
        Play((20, "spawned", null));
    }

    protected override void Watch()
    {
        bool nowAttacking = animator.GetBool("MeleeAttacking");
        if (nowAttacking && !attacking)
        {
            Play((2, "PreAttackEffect", null), (6, "AddStep", null), (10, "HitStartEvent", null), (16, "HitEndEvent", null), (30, "endOfCut", null));
        }
        attacking = nowAttacking;
        if (Take("IsGettingDemage"))
        {
            Play((20, "getUp", null));
        }
    }
}

/// <summary>The laser caster's spawn, beam and hit clips; the melee itself ends the beam after LaserTime.</summary>
public sealed class LaserCasterClips : ClipEvents
{
    bool attacking;

    void OnEnable()
    {
        attacking = false;
        Play((20, "spawned", null));
    }

    protected override void Watch()
    {
        bool nowAttacking = animator.GetBool("MeleeAttacking");
        if (nowAttacking && !attacking)
        {
            Play((30, "HitStartEvent", null));
        }
        attacking = nowAttacking;
        if (Take("IsGettingDemage"))
        {
            Play((20, "getUp", null));
        }
    }
}

/// <summary>The boomber's spawn, throw and hit clips; its after-attack clip calls the next throw.</summary>
public sealed class BoomberClips : ClipEvents
{
    int combo;
    bool afterAttack;

    void OnEnable()
    {
        combo = 0;
        afterAttack = false;
        Play((20, "spawned", null));
    }

    protected override void Watch()
    {
        int nowCombo = animator.GetBool("MeleeAttacking") ? animator.GetInteger("ComboNum") : 0;
        if (nowCombo > 0 && nowCombo != combo)
        {
            Play((10, "HitStartEvent", null), (20, "endOfCut", null));
        }
        combo = nowCombo;
        bool nowAfter = animator.GetBool("isAfterAttack");
        if (nowAfter && !afterAttack)
        {
            Play((10, "NextAttack", null));
        }
        afterAttack = nowAfter;
        if (Take("IsGettingDemage"))
        {
            Play((20, "getUp", null));
        }
    }
}

/// <summary>The jumping bomb's spawn, jump and hit clips: a jump lands after half a second.</summary>
public sealed class JumpBombClips : ClipEvents
{
    bool running;

    void OnEnable()
    {
        running = false;
        Play((20, "spawned", null));
    }

    protected override void Watch()
    {
        bool nowRunning = animator.GetBool("Running");
        if (nowRunning && !running)
        {
            Play((30, "spawnSomeOnJump", null));
        }
        running = nowRunning;
        if (Take("IsGettingDemage"))
        {
            Play((20, "getUp", null));
        }
    }
}

/// <summary>The hands-and-head boss's slam, sweep and death clips (Hand and Head take the same events).</summary>
public sealed class BossHandClips : ClipEvents
{
    bool dead;

    protected override void Watch()
    {
        if (Take("HandOneHit"))
        {
            Play((10, "DoSomeAnimaEvent", "HitBoxStart"), (18, "DoSomeAnimaEvent", "HitBoxOneStart"), (19, "DoSomeAnimaEvent", "AddShake"),
                (24, "DoSomeAnimaEvent", "HitBoxEnd"), (30, "DoSomeAnimaEvent", "StartHandOneHitIdle"),
                (170, "DoSomeAnimaEvent", "EndHandOneHitIdle"), (180, "DoSomeAnimaEvent", "EndOneHitAll"));
        }
        if (Take("HandHorHit"))
        {
            Play((25, "DoSomeAnimaEvent", "StartSlashLine"), (26, "DoSomeAnimaEvent", "HitBoxStart"), (30, "DoSomeAnimaEvent", "AddHitHor"),
                (40, "DoSomeAnimaEvent", "HitBoxEnd"), (44, "DoSomeAnimaEvent", "RemoveMoveDust"), (50, "DoSomeAnimaEvent", "EndSlashLine"));
        }
        bool nowDead = animator.GetBool("DoDeath");
        if (nowDead && !dead)
        {
            Play((40, "DoSomeAnimaEvent", "AfterDeath"));
        }
        dead = nowDead;
    }
}
