using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using FenbeNia;
using StandIn;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a new first scene (the objects the game finds there) and an empty save folder,
// with the saved state read anew; UIManager routes to the consent or logo screen on the first frame.
public abstract class World
{
    protected World()
    {
        Simulation.Reset();
        RestartGame();
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Simulation.DataPath = Path.Combine(folder, "phone");
        CloudSaveManager.Folder = Path.Combine(folder, "cloud");
        new GameObject("AudioController").AddComponent<AudioController>();
        new GameObject("UIFramework").AddComponent<UIFramework>();
        new GameObject("BecomeOfferwallAds").AddComponent<BecomeOfferwallAds>();
        new GameObject("CloudDataManager").AddComponent<CloudDataManager>();
        new GameObject("UIManager").AddComponent<UIManager>();
        Reload();
    }

    // The saved state as a new process reads it: the save classes' statics are cleared and their static
    // set-up runs again before the save is read.
    protected static void Reload()
    {
        Restart(typeof(PDataBase));
        Restart(typeof(PData));
    }

    // Every other class of the game as a new process finds it; the tables stay loaded.
    static void RestartGame()
    {
        foreach (Type t in typeof(PData).Assembly.GetTypes())
            if (!t.ContainsGenericParameters && t != typeof(PDataBase) && t != typeof(PData) && t != typeof(XMLTableManager))
                Restart(t);
    }

    // Clears a class's statics and runs its static set-up again, through a new method, since
    // TypeInitializer.Invoke does nothing once a type is initialized.
    static void Restart(Type t)
    {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
        if (t.TypeInitializer == null) return;
        DynamicMethod dm = new DynamicMethod("Restart", null, Type.EmptyTypes, typeof(World).Module, true);
        ILGenerator il = dm.GetILGenerator();
        il.Emit(OpCodes.Call, t.TypeInitializer);
        il.Emit(OpCodes.Ret);
        ((Action)dm.CreateDelegate(typeof(Action)))();
    }

    // A tap on the button named so, as NGUI sends it to the handler's object.
    protected static void Tap(Component handler, string button)
    {
        handler.SendMessage("OnClick", new GameObject(button));
    }

    protected static string Top()
    {
        return BCSceneManager.Instance.CurrentScene().name;
    }
}
