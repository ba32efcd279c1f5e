using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean world of the stand-in engine and reads the engine's log.
/// </summary>
public abstract class World : IDisposable {
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected World() {
        EngineHost.Reset();
        Console.SetOut(log);
    }

    public void Dispose() {
        Console.SetOut(console);
    }

    protected string Log { get { return log.ToString(); } }

    protected static void Frames(int count) {
        for (int frame = 0; frame < count; frame++) {
            EngineHost.Step();
        }
    }

    /// <summary>Runs the request, then the frame that finishes its load; gives the loaded level.</summary>
    protected static string After(Action request) {
        request();
        Frames(1);
        return Application.loadedLevelName;
    }

    protected static object Context(string key) {
        object found = null;
        SingletonScript<LoadingManager>.i.GetContext(key, value => found = value);
        return found;
    }
}

/// <summary>Hears the messages the scripts send to every object.</summary>
public class Probe : MonoBehaviour {
    public static List<string> heard = new List<string>();

    void SaveContext() {
        heard.Add("SaveContext");
    }

    void Conclude() {
        heard.Add("Conclude");
    }
}
