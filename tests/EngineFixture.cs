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
}
