// Shared start for the tests: a fresh main scene in a temporary save folder, launched one frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public abstract class GameTest : IDisposable
{
    protected readonly Host host = new Host();
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "towergame-test-" + Guid.NewGuid().ToString("N"));

    static readonly List<(FieldInfo field, object value)> statics = typeof(Controller).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();

    protected GameTest()
    {
        // Each test is a fresh launch of the app: the game's static state as it starts.
        foreach (var (field, value) in statics) field.SetValue(null, value);
        Debug.Quiet = true;
        Application.persistentDataPath = dataPath;
    }

    /// <summary>Builds the main scene and runs the launch.</summary>
    protected void Launch(float seconds = 1) { Scene.BuildMain(); host.Frames(1); host.Wait(seconds); }

    protected void Run(params string[] commands) { foreach (var c in commands) Assert.Equal("", host.Run(c)); }

    protected bool Logged(string text) => Debug.Lines.Exists(l => l.Contains(text));

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
