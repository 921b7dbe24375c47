using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene from nothing, seeded, with the log captured, and runs its frames.
/// </summary>
public static class Harness
{
    public static StringWriter Log;

    public static PrecinctScene Load(int seed = 1)
    {
        Start(seed);
        var scene = PrecinctScene.Build();
        Strings.CurrentLanguage = Strings.Languages.English;
        return scene;
    }

    /// <summary>A clean engine, seeded, with the log captured, for objects a test makes itself.</summary>
    public static void Start(int seed = 1)
    {
        Engine.Clear();
        UnityEngine.Random.InitState(seed);
        Globals.EndDay = Game.EndDayReasons.None;
        Globals.ProcessingEnabled = true;
        Globals.TeleportationEnabled = false;
        Log = new StringWriter();
        Console.SetOut(Log);
    }

    public static void Run(float seconds)
    {
        for (var i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame(1.0f / 60);
    }

    /// <summary>Runs frames until the condition holds or the seconds run out; true if it held.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (var i = 0; i < seconds * 60; i++)
        {
            if (condition()) return true;
            Engine.Frame(1.0f / 60);
        }
        return condition();
    }

    public static int Count(string text)
    {
        var log = Log.ToString();
        return Enumerable.Range(0, log.Length).Count(i => string.CompareOrdinal(log, i, text, 0, text.Length) == 0);
    }
}
