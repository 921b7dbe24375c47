/*
 * Tests follow the old man along the game clock: when his controller spawns him from the People
 * pool, which animation state he plays, when he talks and when he is despawned for good.
 * CurrentGameTime reports hhmm military time, while SkipToTime takes seconds, converted by
 * MilitaryTimeToSeconds.
 */
using PathologicalGames;
using UnityEngine;
using Xunit;

public class OldManTests
{
    static Animator OldMan()
    {
        return GameObject.Find("oldman").GetComponent<Animator>();
    }

    static void SkipTo(PrecinctScene scene, int time)
    {
        scene.Game.SkipToTime(Game.MilitaryTimeToSeconds(time));
    }

    [Fact]
    public void TheOldManExercisesInTheMorningAndLeavesForGoodAfterTheAfternoon()
    {
        var scene = Harness.Load();
        // The scene starts at 900, and 41 simulated seconds bring it to 941, so one real second is
        // one game minute.
        Harness.Run(41);
        Assert.Equal(941, Game.CurrentGameTime());
        Assert.Equal(scene.OldMan.transform.position, OldMan().transform.position);
        Assert.Equal("old_man_exercise1", OldMan().CurrentStateName);
        Assert.Matches(@"\[Conversations\] oldman: [A-Z][^_]+\n", Harness.Log.ToString());

        // After a jump to 15:01, he is despawned within 2.1 s, and the scene's reference to him
        // compares as null.
        SkipTo(scene, 1501);
        Harness.Run(2.1f);
        Assert.Null(GameObject.Find("oldman"));
        Assert.Contains("[SpawnPool People] Despawned oldman", Harness.Log.ToString());
        Assert.True(scene.OldMan == null);
    }

    [Fact]
    public void TheTimelineCatchesUpStaysQuietOutOfViewAndWaitsForProcessing()
    {
        var scene = Harness.Load();
        // A jump straight to 10:05 catches up in a single frame: the state is exercise2 and both
        // conversation lines are already logged.
        SkipTo(scene, 1005);
        Engine.Frame(1.0f / 60);
        Assert.Equal("old_man_exercise2", OldMan().CurrentStateName);
        Assert.Equal(2, Harness.Count("[Conversations] oldman"));

        scene = Harness.Load();
        // With the camera moved away, the state still advances, but no conversation is logged.
        scene.Camera.transform.position = new Vector3(256, 0);
        SkipTo(scene, 941);
        Engine.Frame(1.0f / 60);
        Assert.Equal("old_man_exercise1", OldMan().CurrentStateName);
        Assert.Equal(0, Harness.Count("[Conversations] oldman"));

        scene = Harness.Load();
        // While processing is off, the clock holds at 9:45 and he does not spawn; he appears
        // within 2 s once processing resumes.
        Globals.ProcessingEnabled = false;
        SkipTo(scene, 945);
        Harness.Run(3);
        Assert.Equal(945, Game.CurrentGameTime());
        Assert.Null(GameObject.Find("oldman"));
        Globals.ProcessingEnabled = true;
        Harness.Run(2);
        Assert.NotNull(GameObject.Find("oldman"));
    }

    [Fact]
    public void WithoutTheOldManPrefabTheControllerWarnsAndGoes()
    {
        var scene = Harness.Load();
        PoolManager.Pools["People"].prefabs.RemoveAll(p => p.name == "oldman");
        SkipTo(scene, 930);
        Harness.Run(0.1f);
        Assert.Contains("Warning: [Old Man Controller] Old man prefab not found", Harness.Log.ToString());
        Assert.True(scene.OldMan == null);
    }

    [Fact]
    public void TheClockCountsInHoursAndMinutes()
    {
        var scene = Harness.Load();
        Assert.Equal(900, Game.CurrentGameTime());
        // 1460 becomes 14*3600 + 60*60 = 15 hours, so 60 minutes carry into the hour.
        Assert.Equal(15 * 3600, Game.MilitaryTimeToSeconds(1460));
        // 9:30:59 shows as 930 because the seconds are dropped; 1.05 s later it has passed 9:32.
        scene.Game.SkipToTime(9 * 3600 + 30 * 60 + 59);
        Assert.Equal(930, Game.CurrentGameTime());
        Harness.Run(1.05f);
        Assert.Equal(932, Game.CurrentGameTime());
    }
}
