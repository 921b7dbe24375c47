/*
 * Singleton that turns every child BoxCollider2D into a Ledge record and files each ledge under
 * 611, 621 or 631 by the bracketed part of its object name. It also gathers the tagged cat spawn
 * points. Start spawns cats and then pigeons from the "Animals" pool. The Ledge.Cat marks set
 * while spawning cats steer the later pigeon and nearest-ledge queries away from occupied ledges.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;

public class AnimalManager : MonoBehaviour
{
    public enum LedgeGroup
    {
        b611,
        b621,
        b631
    };

    public GameObject CatSpawns;
    public int PigeonsToSpawn = 20;
    public int CatsToSpawnOnLedges = 3;
    public int CatsToSpawnOnGround = 3;

    private static AnimalManager _instance;

    private Ledge[] _ledges;
    private Bounds _allBounds;
    private List<Ledge> currentLedgeGroup;

    public List<Ledge> ledges611 = new List<Ledge>();
    public List<Ledge> ledges621 = new List<Ledge>();
    public List<Ledge> ledges631 = new List<Ledge>();

    /// <summary>
    /// Static, so it is shared by every manager instance; keys are lower-cased object names, and a
    /// duplicate name overwrites the earlier point.
    /// </summary>
    private static Dictionary<string, GameObject> _catSpawnPoints = new Dictionary<string, GameObject>();

    private readonly List<Pigeon> _pigeons = new List<Pigeon>();
    private readonly List<Cat> _cats = new List<Cat>();

    public static AnimalManager Instance
    {
        get { return _instance; }
        // A second assignment logs an error but still replaces the stored instance.
        private set
        {
            if (_instance != null)
            {
                Debug.LogError("[AnimalManager] Singleton already set");
            }

            _instance = value;
        }
    }

    public static Transform GetCatSpawn()
    {
        // With no spawn points, Random.Range(0, 0) returns 0 and ElementAt throws.
        return _catSpawnPoints.ElementAt(Random.Range(0, _catSpawnPoints.Count)).Value.transform;
    }

    private void Awake()
    {
        Instance = this;

        // A default Bounds is centred on the origin with zero size, so the combined area always
        // includes the origin.
        _allBounds = new Bounds();
        _ledges = GetComponentsInChildren<BoxCollider2D>().Select(box =>
        {
            _allBounds.Encapsulate(box.bounds);
            var name = box.gameObject.name;
            // The group key runs from the first '(' to the end of the name, so "Ledge (611)" gives
            // "(611)". A name with no '(' makes IndexOf return -1, and Substring then throws.
            var key = name.Substring(name.IndexOf('('));
            return new Ledge
            {
                Bounds = box.bounds,
                Group = key,
                Collider = box,
            };
        }).ToArray();

        // The first match wins, so a ledge lands in at most one list; a key that contains none of
        // the three numbers joins no list.
        for (var i = 0; i < _ledges.Length; i++)
        {
            if (_ledges[i].Group.Contains("611"))
            {
                ledges611.Add(_ledges[i]);
            }
            else if (_ledges[i].Group.Contains("621"))
            {
                ledges621.Add(_ledges[i]);
            }
            else if (_ledges[i].Group.Contains("631"))
            {
                ledges631.Add(_ledges[i]);
            }
        }

        // GetComponentsInChildren also returns the root's own transform, so the root counts too if
        // it carries the tag.
        foreach (Transform t in CatSpawns.GetComponentsInChildren<Transform>())
        {
            var go = t.gameObject;
            if (go.tag == "CatSpawn")
            {
                _catSpawnPoints[go.name.ToLower()] = go;
            }
        }
    }

    private void Start()
    {
        // SpawnCats skips disabled colliders, so ledge cats only go to ledges outside the three
        // groups. Everything is re-enabled before pigeons are placed.
        DisableAllLedgeGroupColliders();
        SpawnCats();

        EnableAllLedgeGroupColliders();
        SpawnPigeons();
    }

    private void DisableAllLedgeGroupColliders()
    {
        DisableLedgeGroupColliders(LedgeGroup.b611);
        DisableLedgeGroupColliders(LedgeGroup.b621);
        DisableLedgeGroupColliders(LedgeGroup.b631);
    }

    /// <summary>
    /// currentLedgeGroup keeps pointing at the last list chosen; a value outside the switch reuses
    /// the previous list.
    /// </summary>
    public void DisableLedgeGroupColliders(LedgeGroup group)
    {
        switch (group)
        {
            case LedgeGroup.b611:
                currentLedgeGroup = ledges611;
                break;
            case LedgeGroup.b621:
                currentLedgeGroup = ledges621;
                break;
            case LedgeGroup.b631:
                currentLedgeGroup = ledges631;
                break;
        }

        for (var i = 0; i < currentLedgeGroup.Count; i++)
        {
            currentLedgeGroup[i].Collider.enabled = false;
        }
    }

    public void EnableAllLedgeGroupColliders()
    {
        for (var i = 0; i < ledges611.Count; i++)
        {
            ledges611[i].Collider.enabled = true;
        }

        for (var i = 0; i < ledges621.Count; i++)
        {
            ledges621[i].Collider.enabled = true;
        }
        
        for (var i = 0; i < ledges631.Count; i++)
        {
            ledges631[i].Collider.enabled = true;
        }
    }

    private void SpawnCats()
    {
        var spawnedKeys = new List<string>();

        // Only ledges with enabled colliders are grouped, keyed by the same bracketed key built in
        // Awake.
        var ledgesByGroup = new Dictionary<string, List<Ledge>>();
        foreach (var ledge in _ledges)
        {
            if (!ledge.Collider.enabled)
                continue;

            if (!ledgesByGroup.ContainsKey(ledge.Group))
            {
                ledgesByGroup[ledge.Group] = new List<Ledge>();
            }

            ledgesByGroup[ledge.Group].Add(ledge);
        }

        var ledgeKeys = ledgesByGroup.Keys.ToArray();

        // At most one ledge cat goes to each group. Clamping the count keeps the retry loop below
        // able to find an unused key; for example, 2 groups and a request of 3 gives 2 cats. The
        // public field stays lowered afterwards.
        if (CatsToSpawnOnLedges > ledgesByGroup.Count)
        {
            CatsToSpawnOnLedges = ledgesByGroup.Count;
        }

        for (var i = 0; i < CatsToSpawnOnLedges; i++)
        {
            Ledge ledge = null;
            // Picks random keys until it finds a group that has no cat yet.
            while (true)
            {
                var key = ledgeKeys.RandomElement();
                if (!spawnedKeys.Contains(key))
                {
                    spawnedKeys.Add(key);
                    ledge = ledgesByGroup[key].RandomElement();
                    break;
                }
            }

            var transform = PoolManager.Pools["Animals"].Spawn("cat");
            transform.position = ledge.Bounds.GetRandomPoint();

            var cat = transform.GetComponent<Cat>();
            cat.SetLedge(ledge);

            _cats.Add(cat);

            // Marks the ledge as occupied, so GetRandomLedgeWithoutCat and GetNearestLedge can
            // skip it.
            ledge.Cat = cat;
        }

        for (var i = 0; i < CatsToSpawnOnGround; i++)
        {
            // Ground cats get no position here; only SetGround is called on them.
            var transform = PoolManager.Pools["Animals"].Spawn("cat");
            var cat = transform.GetComponent<Cat>();
            cat.SetGround();
            _cats.Add(cat);
        }
    }

    private void SpawnPigeons()
    {
        for (var i = 0; i < PigeonsToSpawn; i++)
        {
            // Keeps sampling until it hits an enabled ledge with no cat, so at least one such
            // ledge must exist for the loop to end.
            var ledge = GetRandomLedgeWithoutCat();
            var transform = PoolManager.Pools["Animals"].Spawn("pigeon");
            transform.position = ledge.Bounds.GetRandomPoint();

            var pigeon = transform.GetComponent<Pigeon>();
            pigeon.SetHomeLedge(ledge);

            _pigeons.Add(pigeon);
        }
    }

    public IEnumerable<Pigeon> GetNearbyPigeons(Vector2 position, float radius)
    {
        // Distance is strict, so a pigeon exactly at the radius is left out. The query is lazy and
        // reads positions only when it is enumerated.
        return _pigeons.Where(pigeon => Vector2.Distance(position, pigeon.transform.position) < radius);
    }

    public Vector2 GetRandomPoint()
    {
        return _allBounds.GetRandomPoint();
    }

    public Ledge GetRandomLedge()
    {
        return _ledges.RandomElement();
    }

    public Ledge GetRandomActiveLedge()
    {
        // Rejection sampling; at least one ledge must have an enabled collider, or the loop never
        // returns.
        while (true)
        {
            var ledge = _ledges.RandomElement();
            if (ledge.Collider.enabled)
            {
                return ledge;
            }
        }
    }

    public Ledge GetRandomLedgeWithoutCat()
    {
        while (true)
        {
            var ledge = _ledges.RandomElement();
            if (ledge.Cat == null && ledge.Collider.enabled)
            {
                return ledge;
            }
        }
    }

    /// <summary>
    /// Returns null when every ledge is filtered out. Distance is measured to the centre of the
    /// ledge's bounds, not to its nearest edge.
    /// </summary>
    public Ledge GetNearestLedge(Vector2 position, bool allowOccupiedByCats, bool allowDeadPigeons)
    {
        if (_ledges == null || _ledges.Length == 0)
        {
            throw new System.InvalidOperationException("No ledges registered");
        }

        Ledge nearestLedge = null;
        // Holds the smallest distance found so far, not an upper limit.
        var maxDistance = float.MaxValue;
        foreach (var ledge in _ledges)
        {
            if (!allowDeadPigeons) 
            {
                if(ledge.Pigeons.Any(p => p.IsDead)) 
                {
                    continue;
                }
            }

            if (!allowOccupiedByCats)
            {
                if (ledge.Cat != null)
                {
                    continue;
                }
            }

            if(!ledge.Collider.enabled)
            {
                continue;
            }

            var distance = Vector2.Distance(position, ledge.Bounds.center);
            if (distance < maxDistance)
            {
                maxDistance = distance;
                nearestLedge = ledge;
            }
        }

        return nearestLedge;
    }
}

public static class BoundsExtensions
{
    /// <summary>
    /// Takes x and y independently within the box and drops z.
    /// </summary>
    public static Vector2 GetRandomPoint(this Bounds bounds)
    {
        return new Vector2(Random.Range(bounds.min.x, bounds.max.x), Random.Range(bounds.min.y, bounds.max.y));
    }
}
