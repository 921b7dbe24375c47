/*
 * A static name-to-transform map filled in Awake from direct children; a child with a name already
 * in the map replaces the earlier one, and GetSpawn throws KeyNotFoundException for an unknown
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named spawn points, its children, shared through GetSpawn.
/// </summary>
public class SpawnPointsPool : MonoBehaviour
{
    private static readonly Dictionary<string, Transform> Spawns = new Dictionary<string, Transform>();

    void Awake()
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            Spawns[child.name] = child;
        }
    }

    public static Transform GetSpawn(string name)
    {
        return Spawns[name];
    }
}
