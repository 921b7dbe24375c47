/*
 * Tests start the first cutscene through the "cutscene:1_1" reward and follow it by advancing
 * Harness time. The cutscene appears at the cutscene_mike spawn with Mike hidden, plays a
 * conversation, drives the suspect car in, and hands over to Cutscene_1_2 at the same spawn. The
 * second test checks that the ricochets, the drive-by sound and the closing line each happen once.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CutsceneTests
{
    [Fact]
    public void TheDriveByEndsWithMikesDeath()
    {
        var scene = Harness.Load();
        Harness.Run(0.1f);
        Globals.Rewards(new List<string> { "cutscene:1_1" });
        var cutscene = Object.FindObjectOfType<Cutscene_1_1>();
        var spawn = SpawnPointsPool.GetSpawn("cutscene_mike").position;
        Assert.Equal(spawn, cutscene.transform.position);
        Assert.False(scene.Mike.gameObject.activeSelf);
        var car = cutscene.transform.Find("suspect_car");
        var policeman = cutscene.transform.Find("policeman");
        Assert.Equal(new Vector3(800, -30), car.position);

        // The first line is logged by 1.05 s, and the car still waits at x = 800 at 3.85 s.
        Harness.Run(1.05f);
        Assert.Contains("[Conversations] PlayerAvatar: See you at four, Mike.", Harness.Log.ToString());
        Harness.Run(2.8f);
        Assert.Equal(800, car.position.x);

        // The car moves left; once within 100 units of the policeman it covers 95 to 101 units in
        // the next second.
        Assert.True(Harness.RunUntil(() => car.position.x < policeman.position.x + 100, 10));
        var x = car.position.x;
        Harness.Run(1);
        Assert.InRange(x - car.position.x, 95, 101);

        // By the end the policeman is Dying, the player avatar hides and shoots, Cutscene_1_1 is
        // gone while the car keeps its Car component, and Cutscene_1_2 stands at the same spawn.
        Harness.Run(15);
        Assert.Equal("Dying", policeman.GetComponent<Animator>().CurrentStateName);
        Assert.Equal("player_hide_shoot", cutscene.transform.Find("player/PlayerAvatar").GetComponent<Animator>().CurrentStateName);
        Assert.Null(Object.FindObjectOfType<Cutscene_1_1>());
        Assert.NotNull(car.gameObject.GetComponent<Car>());
        Assert.Equal(spawn, Object.FindObjectOfType<Cutscene_1_2>().transform.position);
        Assert.Contains("[Conversations] PlayerAvatar: Mike! Stay with me!", Harness.Log.ToString());
        Assert.DoesNotContain("Error", Harness.Log.ToString());
    }

    [Fact]
    public void TheSoundAndTheTimelineRunOnceThroughAllBrakingSteps()
    {
        Harness.Load();
        Globals.Rewards(new List<string> { "cutscene:1_1" });
        var ricochets = Object.FindObjectOfType<Cutscene_1_1>().transform.Find("ricochets").GetComponent<ParticleSystem>();
        // Waiting for the ricochets to start and then stop, then 10 s more, shows the braking
        // effects do not restart.
        Assert.True(Harness.RunUntil(() => ricochets.isPlaying, 10));
        Assert.True(Harness.RunUntil(() => !ricochets.isPlaying, 10));
        Harness.Run(10);

        Assert.Equal(1, Harness.Count("[Sounds] Play_DriveBy"));
        Assert.False(ricochets.isPlaying);
        Assert.Single(Object.FindObjectsOfType<Cutscene_1_2>());
        Assert.Equal(1, Harness.Count("Mike! Stay with me!"));
    }
}
