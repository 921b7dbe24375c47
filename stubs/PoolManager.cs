// Stand-in for PathologicalGames' PoolManager: named pools that reuse despawned instances of their
// prefabs.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        public List<Transform> prefabs = new List<Transform>();
        public bool logMessages;

        readonly List<Transform> _spawned = new List<Transform>();
        readonly List<Transform> _despawned = new List<Transform>();

        void Awake()
        {
            // Registers under poolName exactly, even when it is empty; the library's SpawnPool
            // derives a name from its object when poolName is empty.
            PoolManager.Pools[poolName] = this;
        }

        public Transform Spawn(string prefabName)
        {
            var instance = _despawned.Find(t => t != null && t.name == prefabName);
            if (instance != null)
            {
                _despawned.Remove(instance);
            }
            else
            {
                var prefab = prefabs.Find(p => p.name == prefabName);
                if (prefab == null)
                {
                    Debug.LogError("[SpawnPool " + poolName + "] No prefab named " + prefabName);
                    return null;
                }
                instance = Instantiate(prefab);
                instance.name = prefabName;
                instance.SetParent(transform);
            }
            _spawned.Add(instance);
            if (logMessages) Debug.Log("[SpawnPool " + poolName + "] Spawned " + prefabName);
            instance.gameObject.SetActive(true);
            instance.gameObject.BroadcastMessage("OnSpawned");
            return instance;
        }

        public void Despawn(Transform instance)
        {
            if (logMessages) Debug.Log("[SpawnPool " + poolName + "] Despawned " + instance.name + " at " + instance.position);
            instance.gameObject.BroadcastMessage("OnDespawned");
            instance.gameObject.SetActive(false);
            _spawned.Remove(instance);
            _despawned.Add(instance);
        }

        public bool IsSpawned(Transform instance)
        {
            return _spawned.Contains(instance);
        }
    }
}
