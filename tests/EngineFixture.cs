using System;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world and fails on any error the game logs.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        UnityHost.Reset();
        UnityHost.LogWriter = null;
    }

    public virtual void Dispose()
    {
        Assert.Empty(UnityHost.Errors);
    }

    protected static GameManager Game => GameManager.Instance;

    protected static PlayerCotroller Player => GameManager.Instance.Player;

    /// <summary>Taps a key and runs two frames: a page or screen shown starts on the second.</summary>
    protected static void Press(string key)
    {
        UnityHost.Tap(key);
        UnityHost.Frames(2);
    }

    /// <summary>Holds a key for some frames, then lets it go.</summary>
    protected static void HoldFor(string key, int frames)
    {
        UnityHost.Hold(key);
        UnityHost.Frames(frames);
        UnityHost.Release(key);
    }

    /// <summary>
    /// After a blow the player took has faded, the player steps up left of the target, turns to it and
    /// swings a button each 14 frames: X ("mouse 0", colour 2), Y ("left shift", colour 1), B ("mouse 1", colour 0).
    /// </summary>
    protected static void Swing(Component target, string buttons = "X")
    {
        UnityHost.Frames(20);
        Player.transform.position = target.transform.position - new Vector3(1, 0, 0);
        HoldFor("d", 2);
        foreach (char b in buttons)
        {
            UnityHost.Tap(b == 'B' ? "mouse 1" : b == 'Y' ? "left shift" : "mouse 0");
            UnityHost.Frames(14);
        }
    }

    /// <summary>Runs frames until done holds, for at most the given seconds.</summary>
    protected static void Until(Func<bool> done, float seconds = 10)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) UnityHost.Frame();
        Assert.True(done());
    }

    /// <summary>
    /// A trigger box (2 wide unless sized, none for a zero size) holding one component, as its prefab
    /// holds it: a CollisionMask it has is the player's, and set runs before it wakes.
    /// </summary>
    protected static T Zone<T>(string name, Vector3 at = default, Action<T> set = null, Vector3? size = null) where T : Component
    {
        T zone = null;
        UnityHost.Build(() =>
        {
            GameObject go = Scenes.Obj(name, null, at);
            if ((size ?? Vector3.one) != Vector3.zero) Scenes.Box(go, size ?? new Vector3(2, 2, 2), true);
            zone = go.AddComponent<T>();
            zone.GetType().GetField("CollisionMask")?.SetValue(zone, Scenes.PlayerMask);
            set?.Invoke(zone);
        });
        return zone;
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.05f, "expected " + expected + ", was " + actual);
    }
}

/// <summary>Starts in the example's Level1, the scene the game plays in, after its first frames.</summary>
public abstract class LevelTest : EngineTest
{
    protected LevelTest()
    {
        Scenes.Register();
        UnityHost.LoadScene("Level1");
        UnityHost.Frames(2);
    }
}
