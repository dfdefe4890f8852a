using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one global engine: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh stand-in engine with the example's scenes and prefabs, saves in a temporary folder.
/// </summary>
public abstract class Play : IDisposable
{
    protected Play()
    {
        Host.Reset();
        Host.Echo = false;
        Host.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Scenes.Setup();
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(Host.DataPath)) Directory.Delete(Host.DataPath, true);
    }

    protected static GameObject Named(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;

    protected static Vector2 At(string name) => Named(name).transform.position;

    protected static void Load(int scene, float seconds = 1)
    {
        Host.LoadScene(scene);
        Host.RunSeconds(seconds);
    }

    protected static void NoErrors() => Assert.Empty(Host.Errors);
}
