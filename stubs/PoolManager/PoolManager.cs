// Stand-in for PathologicalGames' PoolManager: named pools that make or reuse instances of
// registered prefabs (named "<Prefab>(Clone)NNN") and deactivate them on Despawn.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        /// <summary>Host: creates (or returns) the pool of that name.</summary>
        public SpawnPool Create(string poolName)
        {
            if (!TryGetValue(poolName, out var pool) || pool == null)
            {
                pool = new GameObject(poolName).AddComponent<SpawnPool>();
                pool.poolName = poolName;
                this[poolName] = pool;
            }
            return pool;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        /// <summary>The registered prefabs by name.</summary>
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        readonly Dictionary<string, List<Transform>> instances = new Dictionary<string, List<Transform>>();
        readonly HashSet<Transform> spawned = new HashSet<Transform>();
        public string poolName { get; internal set; }
        /// <summary>The pool's group: spawned instances without a parent are kept under it.</summary>
        public Transform group => transform;

        /// <summary>Host: registers a prefab (an inactive template object) under its name.</summary>
        public void AddPrefab(Transform prefab)
        {
            prefab.gameObject.SetActive(false);
            EngineHost.MarkAsAsset(prefab.gameObject);
            prefab.SetParent(group, false);
            prefabs[prefab.name] = prefab;
        }

        public Transform Spawn(string prefabName) => Spawn(prefabName, null);
        public Transform Spawn(string prefabName, Transform parent)
        {
            if (!prefabs.TryGetValue(prefabName, out var prefab))
            {
                Debug.LogError("PoolManager: no prefab " + prefabName + " in pool " + poolName);
                return null;
            }
            if (!instances.TryGetValue(prefabName, out var list)) instances[prefabName] = list = new List<Transform>();
            var inst = list.Find(t => t && !spawned.Contains(t));
            if (inst == null)
            {
                inst = Object.Instantiate(prefab.gameObject, group).transform;
                inst.name = prefabName + "(Clone)" + (list.Count + 1).ToString("000");
                list.Add(inst);
            }
            spawned.Add(inst);
            inst.SetParent(parent ?? group, false);
            inst.localPosition = prefab.localPosition;
            inst.localRotation = prefab.localRotation;
            inst.localScale = prefab.localScale;
            inst.gameObject.SetActive(true);
            inst.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (instance == null || !spawned.Remove(instance))
            {
                Debug.LogWarning("PoolManager: " + (instance ? instance.name : "null") + " is not spawned by " + poolName);
                return;
            }
            instance.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(group, false);
        }
        public bool IsSpawned(Transform instance) => instance != null && spawned.Contains(instance);
    }
}
