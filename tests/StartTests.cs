/*
 * Running Start.Main with the argument "31" must scan the belt, spawn a passerby and the old man,
 * and write no "Error" anywhere in the log.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartRunsTheSceneAndLogsIt()
    {
        Harness.Start();
        global::Start.Main(new[] { "31" });

        Assert.Contains("[Belt] Belt elements scanned", Harness.Log.ToString());
        Assert.Contains("[SpawnPool People] Spawned passerby", Harness.Log.ToString());
        Assert.Contains("[SpawnPool People] Spawned oldman", Harness.Log.ToString());
        Assert.DoesNotContain("Error", Harness.Log.ToString());
    }
}
