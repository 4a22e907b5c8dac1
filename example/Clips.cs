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
    readonly Dictionary<string, bool> was = new Dictionary<string, bool>();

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

    /// <summary>Whether a bool parameter has turned on since the last frame it was watched.</summary>
    protected bool Rose(string parameter) => Rose(parameter, animator.GetBool(parameter));

    /// <summary>Whether a condition, watched under a name, has turned on since the last frame it was watched.</summary>
    protected bool Rose(string name, bool now)
    {
        was.TryGetValue(name, out bool before);
        was[name] = now;
        return now && !before;
    }

    /// <summary>Watching starts over, as when the object shows again.</summary>
    protected void Forget()
    {
        was.Clear();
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

/// <summary>The player's attack, spell, kick and pose clips.</summary>
public sealed class PlayerClips : ClipEvents
{
    /// <summary>The controller's pose bools, as a zone's ActionAnimaName names them.</summary>
    static readonly string[] Poses = { "Think" };

    bool attacking;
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
        if (Rose("Kicking"))
        {
            Play((8, "addKick", null), (20, "EndOfKickAnima", null));
        }
        foreach (string pose in Poses)
        {
            if (Rose(pose))
            {
                Play((60, "OnAnotherActionEnd", pose));
            }
        }
    }
}

/// <summary>
/// An enemy's clips: the spawn clip sends "spawned" each time the enemy shows; the hit clip ends with "getUp", and so does
/// the stun clip, which holds while the enemy is stunned and gets up once its shock wears off (a broken shield's stun).
/// </summary>
public abstract class EnemyClipsBase : ClipEvents
{
    protected virtual void OnEnable()
    {
        Forget();
        Play((20, "spawned", null));
    }

    protected override void Watch()
    {
        WatchAttack();
        bool stunOver = Rose("stunOver", animator.GetBool("IsStanned") && !animator.GetBool("IsShocked"));
        if (Take("IsGettingDemage") || stunOver)
        {
            Play((20, "getUp", null));
        }
    }

    protected abstract void WatchAttack();
}

/// <summary>A melee enemy's attack clip.</summary>
public sealed class EnemyClips : EnemyClipsBase
{
    protected override void WatchAttack()
    {
        if (Rose("MeleeAttacking"))
        {
            Play((2, "PreAttackEffect", null), (6, "AddStep", null), (10, "HitStartEvent", null), (16, "HitEndEvent", null), (30, "endOfCut", null));
        }
    }
}

/// <summary>The laser caster's beam clip; the melee itself ends the beam after LaserTime.</summary>
public sealed class LaserCasterClips : EnemyClipsBase
{
    protected override void WatchAttack()
    {
        if (Rose("MeleeAttacking"))
        {
            Play((30, "HitStartEvent", null));
        }
    }
}

/// <summary>The boomber's throw clip, one a combo step; its after-attack clip calls the next throw.</summary>
public sealed class BoomberClips : EnemyClipsBase
{
    int combo;

    protected override void OnEnable()
    {
        combo = 0;
        base.OnEnable();
    }

    protected override void WatchAttack()
    {
        int nowCombo = animator.GetBool("MeleeAttacking") ? animator.GetInteger("ComboNum") : 0;
        if (nowCombo > 0 && nowCombo != combo)
        {
            Play((10, "HitStartEvent", null), (20, "endOfCut", null));
        }
        combo = nowCombo;
        if (Rose("isAfterAttack"))
        {
            Play((10, "NextAttack", null));
        }
    }
}

/// <summary>The jumping bomb's jump clip: a jump lands after half a second.</summary>
public sealed class JumpBombClips : EnemyClipsBase
{
    protected override void WatchAttack()
    {
        if (Rose("Running"))
        {
            Play((30, "spawnSomeOnJump", null));
        }
    }
}

/// <summary>The hands-and-head boss's slam, sweep and death clips (Hand and Head take the same events).</summary>
public sealed class BossHandClips : ClipEvents
{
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
        if (Rose("DoDeath"))
        {
            Play((40, "DoSomeAnimaEvent", "AfterDeath"));
        }
    }
}
