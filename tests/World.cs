using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using FenbeNia;
using StandIn;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a new first scene (the objects the game finds there) and an empty save folder,
// with the saved state read anew; UIManager routes to the consent or logo screen on the first frame.
public abstract class World
{
    const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    static Dictionary<FieldInfo, object> fresh;

    protected World()
    {
        Simulation.Reset();
        Simulation.DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        new GameObject("AudioController").AddComponent<AudioController>();
        new GameObject("UIFramework").AddComponent<UIFramework>();
        new GameObject("BecomeOfferwallAds").AddComponent<BecomeOfferwallAds>();
        new GameObject("UIManager").AddComponent<UIManager>();
        RuntimeHelpers.RunClassConstructor(typeof(PData).TypeHandle);
        if (fresh == null)
            fresh = new[] { typeof(PDataBase), typeof(PData) }.SelectMany(t => t.GetFields(Statics)).Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));
        else
            foreach (var pair in fresh) pair.Key.SetValue(null, Copy(pair.Value));
        Reload();
    }

    // The saved state as a new process reads it: PDataBase first, then PData.
    protected static void Reload()
    {
        PDataBase.Init();
        PData.Init();
    }

    // The fresh-process values of the save classes' statics, copied so a test cannot change them.
    static object Copy(object value)
    {
        if (value is Array array)
        {
            Array copy = (Array)array.Clone();
            if (!array.GetType().GetElementType().IsValueType && array.Rank == 1)
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i)), i);
            return copy;
        }
        return value == null || value is string || value.GetType().IsValueType || value.GetType().Assembly != typeof(PData).Assembly ? value : memberwiseClone.Invoke(value, null);
    }

    protected static string Top()
    {
        return BCSceneManager.Instance.CurrentScene().name;
    }
}
