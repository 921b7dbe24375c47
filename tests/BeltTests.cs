/*
 * Tests load a precinct scene through Harness and check which belt buttons are usable and which
 * outlines glow as time passes, rewards arrive and the player's state changes. Each test calls
 * Load first, which stores the scene's belt in a static field that the On and Glows helpers read,
 * so the helpers are valid only after Load. Element state is judged after Harness.Run advances
 * time: nothing is usable at 0.5 s and the starting set is usable by 1.1 s. The last test builds a
 * belt by hand to check the error logged for a missing element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using E = Belt.BeltElement;

public class BeltTests
{
    /// <summary>
    /// Shared by every test and overwritten by each Load, so helpers always read the belt of the
    /// most recently loaded scene.
    /// </summary>
    static Belt belt;

    static bool On(E element)
    {
        // The enum value is used as an array index, so the order of elements must match the order
        // of BeltElement.
        var go = belt.elements[(int)element];
        var button = go.GetComponent<Button>().interactable;
        // Every call through On also asserts that the outer Button and its "clickBtn" child agree,
        // so a belt that updates only one of them fails here.
        Assert.Equal(button, go.transform.Find("clickBtn").GetComponent<Button>().interactable);
        return button;
    }

    static bool Glows(E element)
    {
        // Glow is read only from the enabled flag of the "outline" child's Image.
        return belt.elements[(int)element].transform.Find("outline").GetComponent<Image>().enabled;
    }

    static IEnumerable<E> All()
    {
        return Enum.GetValues(typeof(E)).Cast<E>();
    }

    static PrecinctScene Load()
    {
        var scene = Harness.Load();
        belt = scene.Belt;
        return scene;
    }

    [Fact]
    public void TheBeltFollowsRewardsAndTurnsOffWhileThePlayerIsBusy()
    {
        var scene = Load();
        Harness.Run(0.5f);
        Assert.All(All(), e => Assert.False(On(e)));
        Assert.False(belt.mobileRadioMenu.activeSelf);

        Harness.Run(0.6f);
        Assert.True(On(E.Tickets));
        Assert.True(belt.ticket.gameObject.activeSelf);
        Assert.False(On(E.ReportCar));

        // Rewards strings of the form "disable:name" and "enable:name" switch single elements;
        // disabling tickets also hides the ticket object.
        Globals.Rewards(new List<string> { "disable:tickets", "enable:reportcar" });
        Harness.Run(0.25f);
        Assert.False(belt.ticket.gameObject.activeSelf);
        Assert.False(On(E.Tickets));
        Assert.True(On(E.ReportCar));

        // Setting the player to Move turns every element off within 0.25 s, whatever rewards
        // enabled.
        scene.Game.PC.CurrentState = PlayerState.Move;
        Harness.Run(0.25f);
        Assert.All(All(), e => Assert.False(On(e)));
    }

    [Fact]
    public void EachElementFollowsItsCondition()
    {
        var scene = Load();
        Harness.Run(1.1f);
        Assert.True(On(E.Notebook) && On(E.Radio) && On(E.Watch));
        Assert.False(On(E.Handcuffs) || On(E.CallTowing) || On(E.ReportPerson) || On(E.Revolver));

        // These setup steps together with the reportcar reward make all five listed elements
        // usable; the assertions show only the combined effect, not which step drives which
        // element.
        scene.Game.storyManager.activeArrestableList.Add(new GameObject("suspect"));
        scene.Car.GetComponent<Car>().info.ticketed = true;
        new GameObject("wanted", typeof(WantedNPC));
        var robbery = new GameObject("robbery", typeof(Robbery));
        Globals.Rewards(new List<string> { "enable:reportcar" });
        Harness.Run(0.25f);
        Assert.True(On(E.Handcuffs) && On(E.CallTowing) && On(E.ReportPerson) && On(E.Revolver) && On(E.ReportCar));

        // Aiming the player at Talk and deactivating the robbery turns off four elements while
        // Handcuffs stays on.
        scene.Game.PC.stateWhenReached = PlayerState.Talk;
        robbery.SetActive(false);
        Harness.Run(0.25f);
        Assert.False(On(E.CallTowing) || On(E.ReportPerson) || On(E.ReportCar) || On(E.Revolver));
        Assert.True(On(E.Handcuffs));

        scene.Game.PC.stateWhenReached = PlayerState.Idle;
        // Moving the camera 2000 units away is enough to turn off CallTowing and ReportPerson.
        scene.Camera.transform.position = new Vector3(2000, 0);
        Harness.Run(0.25f);
        Assert.False(On(E.CallTowing) || On(E.ReportPerson));
        // Restores the car record's ticketed flag after the checks.
        scene.Car.GetComponent<Car>().info.ticketed = false;
    }

    [Fact]
    public void GlowsBlinkAndAnInactiveOrDisabledBeltStaysDark()
    {
        Load();
        Harness.Run(1.1f);
        // Blink lights the outline at once and clears it within 0.2 s.
        belt.Blink(E.Radio);
        Assert.True(Glows(E.Radio));
        Harness.Run(0.2f);
        Assert.False(Glows(E.Radio));

        belt.SetGlow(E.Watch, true);
        // Clearing IsActive darkens glows and buttons at once, and a glow requested while inactive
        // still stays dark after frames run.
        belt.IsActive = false;
        Assert.False(Glows(E.Watch));
        Assert.All(All(), e => Assert.False(On(e)));
        belt.SetGlow(E.Watch, true);
        Harness.Run(0.5f);
        Assert.False(Glows(E.Watch));
        Assert.False(On(E.Watch));

        belt.IsActive = true;
        belt.Blink(E.Notebook);
        // Disabling the component also darkens a pending blink and keeps Watch unusable.
        belt.enabled = false;
        Assert.False(Glows(E.Notebook));
        Harness.Run(0.5f);
        Assert.False(Glows(E.Notebook));
        Assert.False(On(E.Watch));

        belt.ShowMobileRadioMenu();
        Assert.True(belt.mobileRadioMenu.activeSelf && belt.closeRadioMenu.activeSelf);
        belt.CloseMobileRadioMenu();
        Assert.False(belt.mobileRadioMenu.activeSelf || belt.closeRadioMenu.activeSelf);
    }

    [Fact]
    public void AMissingElementIsLoggedAsAnError()
    {
        Harness.Start();
        var go = new GameObject("Belt");
        // The object is inactive while the component is added, so the empty elements array is
        // assigned before the belt's startup runs on activation; Handcuffs is the element named in
        // the logged error.
        go.SetActive(false);
        go.AddComponent<Belt>().elements = new GameObject[0];
        go.SetActive(true);
        Engine.Frame(1.0f / 60);
        Assert.Contains("Error: [Belt] Belt element not found: Handcuffs", Harness.Log.ToString());
    }
}
