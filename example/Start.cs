using System.Globalization;
using UnityEngine;

/// <summary>
/// The host's part: builds the precinct scene, picks English as the language menu would, and runs
/// the engine stand-in's frames at 60 a second for the seconds asked (60 by default).
/// </summary>
public static class Start
{
    public static void Main(string[] args)
    {
        var seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 60;

        PrecinctScene.Build();
        Strings.CurrentLanguage = Strings.Languages.English;

        for (var frame = 0; frame < seconds * 60; frame++)
        {
            Engine.Frame(1.0f / 60);
        }
    }
}
