/*
 * Tests check the crowd's spawn choice: a 90 s run records where each pooled passerby appears and
 * disappears, and the private GetRandomSpawn is called through reflection with a start transform.
 * Every completed trip must run between two known spawns more than 50 units apart.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class CrowdTests
{
    [Fact]
    public void PassersByWalkBetweenSpawnsFarApart()
    {
        var scene = Harness.Load();
        var spawns = scene.Crowd.PasserbySpawns.Concat(scene.Crowd.PoliceSpawns).Select(t => t.position).ToList();
        var starts = new Dictionary<Transform, Vector3>();
        var trips = new List<(Vector3 from, Vector3 to)>();
        // 5400 frames at 60 fps give 90 s; a passerby's position is recorded when it becomes
        // active and paired with its position when it goes inactive.
        for (var frame = 0; frame < 90 * 60; frame++)
        {
            Engine.Frame(1.0f / 60);
            foreach (var t in PoolManager.Pools["People"].GetComponentsInChildren<Transform>(true).Where(t => t.name == "passerby"))
            {
                if (t.gameObject.activeSelf && !starts.ContainsKey(t)) starts[t] = t.position;
                if (!t.gameObject.activeSelf && starts.Remove(t, out var from)) trips.Add((from, t.position));
            }
        }

        Assert.Same(Object.FindObjectOfType<People>(), scene.Game.people);
        Assert.True(trips.Count >= 5);
        Assert.All(trips, trip =>
        {
            Assert.Contains(trip.from, spawns);
            Assert.Contains(trip.to, spawns);
            Assert.True(Vector3.Distance(trip.from, trip.to) > 50);
        });
    }

    [Fact]
    public void ADestinationIsNeverWithinFiftyUnitsOfItsStart()
    {
        var scene = Harness.Load();
        Engine.Frame(1.0f / 60);
        // GetRandomSpawn is private, so reflection finds it and each call passes the start
        // transform.
        var getSpawn = typeof(PrecinctCrowd).GetMethod("GetRandomSpawn", BindingFlags.Instance | BindingFlags.NonPublic);
        var door = scene.Crowd.PoliceSpawns[0];
        // Over 100 picks neither police spawn is chosen and only two distinct spawns ever come
        // back.
        var picks = Enumerable.Range(0, 100).Select(i => (Transform)getSpawn.Invoke(scene.Crowd, new object[] { door })).ToList();
        Assert.DoesNotContain(door, picks);
        Assert.DoesNotContain(scene.Crowd.PoliceSpawns[1], picks);
        Assert.Equal(2, picks.Distinct().Count());

        // With every spawn moved onto the start no pick can be far enough; the call must still
        // return within 2 s, checked on another thread.
        foreach (var spawn in scene.Crowd.PasserbySpawns.Concat(scene.Crowd.PoliceSpawns)) spawn.position = door.position;
        Assert.True(Task.Run(() => getSpawn.Invoke(scene.Crowd, new object[] { door })).Wait(2000));
    }
}
