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
