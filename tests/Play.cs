using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs the example as a player would: a fresh engine with its own PlayerPrefs file, then typed
/// commands. What the game and the commands print is kept for the test to read.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly List<string> Lines = new List<string>();
    readonly string prefs = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid() + ".prefs");

    public Play(params string[] prefsBefore)
    {
        Program.Start(prefs);
        Engine.Log = Lines.Add;
        for (int i = 0; i + 1 < prefsBefore.Length; i += 2) Do("pref " + prefsBefore[i] + " " + prefsBefore[i + 1]);
    }

    public Play Do(params string[] commands)
    {
        foreach (string c in commands) Program.Execute(c);
        return this;
    }

    /// <summary>What one `get` command prints, without its "NAME = ".</summary>
    public string Get(string what)
    {
        Lines.Clear();
        Do("get " + what);
        return Lines[0].Substring(Lines[0].IndexOf(" = ") + 3);
    }

    public T Find<T>() where T : Component => (T)UnityEngine.Object.FindObjectOfType(typeof(T));

    public void Dispose()
    {
        Engine.Log = Console.WriteLine;
        File.Delete(prefs);
    }
}
