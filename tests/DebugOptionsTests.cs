/*
 * Tests drive debug menu actions through SROptions.Current and read their effects from Game,
 * Globals, the scene and the log. Game time is read as HHMM and starts at 900. Globals carry
 * across tests, so counter checks compare against values captured first.
 */
using PathologicalGames;
using UnityEngine;
using Xunit;

public class DebugOptionsTests
{
    static SROptions Options
    {
        get { return SROptions.Current; }
    }

    [Fact]
    public void SkippingTimeMovesTheClockUpToFiveToSix()
    {
        var scene = Harness.Load();
        // Half an hour gives 930, and then one plus two hours give 1230.
        Options.SkipHalfHour();
        Assert.Equal(930, Game.CurrentGameTime());
        Options.SkipOneHour();
        Options.SkipTwoHours();
        Assert.Equal(1230, Game.CurrentGameTime());

        // From 1700 a one-hour skip stops at 1755 and logs that time.
        scene.Game.SkipToTime(Game.MilitaryTimeToSeconds(1700));
        Options.SkipOneHour();
        Assert.Equal(1755, Game.CurrentGameTime());
        Assert.Contains("[Debug Options] Skipping time to: 1755", Harness.Log.ToString());
    }

    [Fact]
    public void EndDayAndGameOverStopPlayOnTheirScreens()
    {
        var scene = Harness.Load();
        // EndDay reaches the end of day screen once, pauses the game and leaves the clock at 900.
        Options.EndDay();
        Harness.Run(1);
        Assert.Equal(GameState.EndDay, scene.Game.sceneManager.State);
        Assert.True(Game.IsPaused);
        Assert.Equal(900, Game.CurrentGameTime());
        Assert.Equal(1, Harness.Count("[Scene Manager] End of day screen"));

        scene = Harness.Load();
        Options.GameOver();
        Assert.Equal(GameState.GameOver, scene.Game.sceneManager.State);
        Assert.True(Game.IsPaused);
        Assert.Contains("[Scene Manager] Game over screen: You have been dismissed from the force.", Harness.Log.ToString());
    }

    [Fact]
    public void TicketsCountByKindAndOnlyValidOnesAreValid()
    {
        // The four calls add four issued and three valid tickets; parking rises by two, so the
        // invalid ticket counts as parking.
        int issued = Globals.TicketsIssued, valid = Globals.TicketsValid, parking = Globals.Tickets["parking"];
        int tires = Globals.Tickets["tires"], lights = Globals.Tickets["lights"];
        Options.ValidParkingTicket();
        Options.ValidTiresTicket();
        Options.ValidlightsTicket();
        Options.InvalidTicket();
        Assert.Equal(issued + 4, Globals.TicketsIssued);
        Assert.Equal(valid + 3, Globals.TicketsValid);
        Assert.Equal(parking + 2, Globals.Tickets["parking"]);
        Assert.Equal(tires + 1, Globals.Tickets["tires"]);
        Assert.Equal(lights + 1, Globals.Tickets["lights"]);
    }

    [Fact]
    public void TeleportationMovesTheAvatarToAClickOnlyWhileOn()
    {
        var scene = Harness.Load();
        var avatar = scene.Game.PC.AvatarTransform;
        scene.Camera.transform.position = new Vector3(100, 0);
        Input.mousePosition = new Vector3(50, -20);

        // With teleportation off a click leaves the avatar at its start of (0, -30).
        Input.mouseButtonPressed = true;
        Engine.Frame(1.0f / 60);
        Assert.Equal(new Vector3(0, -30), avatar.position);

        Options.Teleportation = true;
        // The first frame after turning teleportation on does not move the avatar, so a new press
        // is needed; that click at (50, -20) with the camera at (100, 0) moves the avatar to (150,
        // -20).
        Engine.Frame(1.0f / 60);
        Assert.Equal(new Vector3(0, -30), avatar.position);
        Input.mouseButtonPressed = true;
        Engine.Frame(1.0f / 60);
        Assert.Equal(new Vector3(150, -20), avatar.position);
        Options.Teleportation = false;
        Assert.False(Globals.TeleportationEnabled);
    }

    [Fact]
    public void DisplayTogglesReachShadowsCollidersAndTheFpsReadout()
    {
        var scene = Harness.Load();
        // The shadow and collider toggles take effect at once; the FPS readout appears after a
        // frame runs.
        Options.DisableShadows = true;
        Assert.False(scene.Game.shadows.enabled);
        Options.DisableShadows = false;
        Assert.True(scene.Game.shadows.enabled);

        Options.ShowColliders = true;
        Assert.True(Physics2D.alwaysShowColliders);
        Options.ShowColliders = false;
        Assert.False(Physics2D.alwaysShowColliders);

        Engine.Frame(1.0f / 60);
        Options.ShowFPSAndMEM = true;
        Engine.Frame(1.0f / 60);
        Assert.True(scene.Fps.textFPS.gameObject.activeSelf);
        Options.ShowFPSAndMEM = false;
        Assert.False(ShowFPS.Enable);
    }

    [Fact]
    public void TheLogShowsFlagsVariablesAndTracking()
    {
        var scene = Harness.Load();
        // Despawning a reported car that is not wanted sets m_report_car_fail for LogFlags to
        // print.
        scene.Car.GetComponent<Car>().isReported = true;
        PoolManager.Pools["Cars"].Despawn(scene.Car);
        Globals.Left = 3;
        // POLICE and MONEY write the values LogGlobals prints, and Left is printed by LogTracking
        // as L.
        Options.POLICE = 12;
        Options.MONEY = 40;

        Options.LogFlags();
        Options.LogGlobals();
        Options.LogTracking();
        var log = Harness.Log.ToString();
        Assert.Matches(@"\[Globals\] Flags: .*m_report_car_fail", log);
        Assert.Contains("[Globals] Police: 12 ", log);
        Assert.Contains("Money: 40", log);
        Assert.Contains("[Debug] Tracking L: 3 C: ", log);

        string changed = null;
        // The handler receives the property name passed to OnPropertyChanged.
        Options.PropertyChanged += (sender, name) => changed = name;
        Options.OnPropertyChanged("MONEY");
        Assert.Equal("MONEY", changed);
    }
}
