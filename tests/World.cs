using System;
using System.IO;
using FenbeNia;
using StandIn;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a new stand-in world and an empty save folder, with the saved state read anew.
public abstract class World
{
    protected World()
    {
        Simulation.Reset();
        Simulation.DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        new GameObject("AudioController").AddComponent<AudioController>();
        new GameObject("UIFramework").AddComponent<UIFramework>();
        new GameObject("BecomeOfferwallAds").AddComponent<BecomeOfferwallAds>();
        Reload();
    }

    // Re-runs the save classes' static set-up, so declared defaults come back before the save is read.
    protected static void Reload()
    {
        typeof(PDataBase).TypeInitializer.Invoke(null, null);
        typeof(PData).TypeInitializer.Invoke(null, null);
    }

    protected static string Top()
    {
        return BCSceneManager.Instance.CurrentScene().name;
    }
}
