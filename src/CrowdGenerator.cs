/*
 * InvokeRepeating, started in OnEnable and cancelled in OnDisable, drives GeneratePasserby every
 * interval seconds. Update then moves every walker toward its destination at speed units a second.
 * _walkers maps each spawned passer-by to its target spawn, and Update loops over a copy so it can
 * remove arrivals mid-loop.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Every interval seconds a passer-by from the "People" pool appears at a spawn, walks to another
/// spawn and is despawned there. Subclasses choose the spawns.
/// </summary>
public abstract class CrowdGenerator : MonoBehaviour
{
    public float interval = 5.0f;
    public float speed = 30.0f;

    private readonly Dictionary<Transform, Transform> _walkers = new Dictionary<Transform, Transform>();

    protected abstract Transform GetRandomSpawn(Transform relativeTo);

    protected abstract void GenerateSpectator(Transform destination);

    void OnEnable()
    {
        InvokeRepeating("GeneratePasserby", interval, interval);
    }

    void OnDisable()
    {
        CancelInvoke("GeneratePasserby");
    }

    void GeneratePasserby()
    {
        var spawn = GetRandomSpawn(null);
        var passerby = PoolManager.Pools["People"].Spawn("passerby");
        passerby.position = spawn.position;
        // The start spawn goes in as relativeTo for the destination pick, while the start pick
        // itself gets null.
        _walkers[passerby] = GetRandomSpawn(spawn);
    }

    void Update()
    {
        foreach (var walker in new List<KeyValuePair<Transform, Transform>>(_walkers))
        {
            var destination = walker.Value.position;
            walker.Key.position = Vector2.MoveTowards(walker.Key.position, destination, speed * Time.deltaTime);

            // MoveTowards stops exactly on the target, so once a walker arrives the distance is 0
            // and it is despawned that frame.
            if (Vector2.Distance(walker.Key.position, destination) < 0.01f)
            {
                PoolManager.Pools["People"].Despawn(walker.Key);
                _walkers.Remove(walker.Key);
            }
        }
    }
}
