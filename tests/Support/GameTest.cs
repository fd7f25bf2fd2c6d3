using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Build;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine stand-in and fresh game statics, the scene contents a test gives (Unity
/// would load them from scene files), and the small helpers that stand in for the inspector.
/// </summary>
public abstract class GameTest : IDisposable
{
    private static readonly Assembly Game = typeof(ApplicationStartPoint).Assembly;
    private readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
    private readonly List<string> _folders = new List<string>();

    protected GameTest() => Start(false);

    public void Dispose()
    {
        foreach (var folder in _folders)
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    /// <summary>What a scene holds: run when the scene loads, before the game's own sceneLoaded handlers.</summary>
    protected void Scene(string name, Action fill) => _scenes[name] = fill;

    /// <summary>Closes the app and starts it again: objects, scenes and statics go, saves stay.</summary>
    protected void NewStart() => Start(true);

    private void Start(bool keepSaves)
    {
        var types = StaticTypes().ToList();
        foreach (var t in types) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
        FrameLoop.Reset(keepSaves);
        _folders.Add(Directory.GetParent(Application.persistentDataPath).FullName);
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (_scenes.TryGetValue(scene.name, out var fill)) fill();
        };
        foreach (var t in types) ResetStatics(t);
    }

    private static IEnumerable<Type> StaticTypes()
    {
        var all = new HashSet<Type>();
        foreach (var type in Game.GetTypes())
        {
            if (!type.ContainsGenericParameters) all.Add(type);
            for (var b = type.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && !b.ContainsGenericParameters && b.Assembly == Game) all.Add(b);
        }
        return all.Where(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(f => !f.IsLiteral));
    }

    /// <summary>Clears a type's static fields and runs its static constructor again, as a new process would.</summary>
    private static void ResetStatics(Type type)
    {
        foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        if (type.TypeInitializer == null) return;
        var rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, typeof(GameTest).Module, true);
        var il = rerun.GetILGenerator();
        il.Emit(OpCodes.Call, type.TypeInitializer);
        il.Emit(OpCodes.Ret);
        ((Action)rerun.CreateDelegate(typeof(Action)))();
    }

    /// <summary>What the Unity player does with the first scene: the ad system object, then the start point.</summary>
    protected static void Boot()
    {
        new GameObject("AdSystemFixed").AddComponent<Ads.AdSystemFixed>();
        new GameObject("ApplicationStartPoint").AddComponent<ApplicationStartPoint>();
    }

    /// <summary>Boots and plays until the menu and its achievements are there.</summary>
    protected static void StartMenu()
    {
        Boot();
        FrameLoop.Run(0.5f);
    }

    protected static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    protected static bool Logged(string text) => FrameLoop.Log.Any(l => l.Contains(text));

    protected static void NoErrors() => Assert.True(FrameLoop.Errors.Count == 0, string.Join("\n", FrameLoop.Errors));
}
