/*
 * Tests check the on-screen readouts against the simulated engine: the FPS and memory text, the
 * scrolling debug console and localized labels. Each test loads a fresh scene through Harness and
 * advances simulated time with Harness.Run or single Engine.Frame steps. It then reads text and
 * active flags straight from the scene's components. Static switches such as ShowFPS.Enable and
 * Strings.CurrentLanguage outlive a single call, so tests set them before asserting.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class DisplayTests
{
    [Fact]
    public void TheFpsReadoutShowsMeasuredNumbersWhileOn()
    {
        // Enable is already true before the load, yet both texts are inactive 0.1 s later; they
        // appear only once Enable is set again after loading.
        ShowFPS.Enable = true;
        var scene = Harness.Load();
        Harness.Run(0.1f);
        Assert.False(scene.Fps.textFPS.gameObject.activeSelf || scene.Fps.textMemory.gameObject.activeSelf);

        ShowFPS.Enable = true;
        Harness.Run(0.1f);
        Assert.True(scene.Fps.textFPS.gameObject.activeSelf && scene.Fps.textMemory.gameObject.activeSelf);
        // Right after the readout turns on, both numbers are 0; after one more simulated second
        // both read 60.
        Assert.Equal("FPS: 0 AVG: 0", scene.Fps.textFPS.text);
        Harness.Run(1);
        Assert.Equal("FPS: 60 AVG: 60", scene.Fps.textFPS.text);
        // The memory line must be "MEM: <used>MB of <total>MB", with both numbers positive and
        // without leading zeros, and used may not exceed total.
        var memory = System.Text.RegularExpressions.Regex.Match(scene.Fps.textMemory.text, @"^MEM: ([1-9]\d*)MB of ([1-9]\d*)MB$");
        Assert.InRange(int.Parse(memory.Groups[1].Value), 1, int.Parse(memory.Groups[2].Value));

        ShowFPS.Enable = false;
        Harness.Run(0.1f);
        Assert.False(scene.Fps.textFPS.gameObject.activeSelf || scene.Fps.textMemory.gameObject.activeSelf);
    }

    [Fact]
    public void TheConsoleKeepsTheLastTenLinesAndDropsOneEveryTenSilentSeconds()
    {
        var scene = Harness.Load();
        Engine.Frame(1.0f / 60);
        for (var i = 1; i <= 25; i++) DebugConsole.Print("line {0}", i);
        Engine.Frame(1.0f / 60);

        var lines = scene.Console.text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(Enumerable.Range(16, 10).Select(i => "       1 | line " + i), lines);

        Harness.Run(9.9f);
        Assert.Equal(10, scene.Console.text.Count(c => c == '\n'));
        Harness.Run(0.2f);
        Assert.StartsWith("       1 | line 17\n", scene.Console.text);
        Assert.Equal(9, scene.Console.text.Count(c => c == '\n'));

        Harness.Run(92);
        Assert.Equal("", scene.Console.text);
    }

    [Fact]
    public void LabelsFollowTheLanguage()
    {
        var scene = Harness.Load();
        Assert.Equal("Precinct", scene.Label.text);
        // Changing the language updates a label that already exists, without a reload;
        // GetCodeString returns an unknown id unchanged.
        Strings.CurrentLanguage = Strings.Languages.German;
        Assert.Equal("Revier", scene.Label.text);
        Assert.Equal("Mike! Bleib bei mir!", Strings.GetCodeString("e_01_mike_death"));
        Assert.Equal("no_such_id", Strings.GetCodeString("no_such_id"));
    }

    [Fact]
    public void ALabelWaitsForALanguageAndNeedsATextComponent()
    {
        Harness.Start();
        // While the language is Undefined, the label stays empty instead of showing a string.
        Strings.CurrentLanguage = Strings.Languages.Undefined;
        var scene = PrecinctScene.Build();
        Harness.Run(0.1f);
        Assert.Equal("", scene.Label.text);

        var go = new GameObject("broken label");
        // The object starts inactive, so the component's setup runs only at SetActive(true), after
        // stringID is set; with no text component, it logs an error and disables itself.
        go.SetActive(false);
        var label = go.AddComponent<AutoLocalize>();
        label.stringID = "l_precinct";
        go.SetActive(true);
        Assert.Contains("Error: [Auto Localize] Text component not found. Object: broken label", Harness.Log.ToString());
        Assert.False(label.enabled);
        Object.Destroy(go);
        Engine.Frame(1.0f / 60);

        // Setting a language later fills in the label that has been waiting.
        Strings.CurrentLanguage = Strings.Languages.English;
        Assert.Equal("Precinct", scene.Label.text);
    }
}
