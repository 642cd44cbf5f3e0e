// Stand-in for the PoolManager pooling package (namespace PathologicalGames): named pools that reuse despawned copies of prefabs.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

        static PoolManager()
        {
            Engine.OnReset += () => Pools.Clear();
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;

        private readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();
        private readonly HashSet<Transform> spawned = new HashSet<Transform>();
        private readonly List<Transform> despawned = new List<Transform>();
        private readonly List<KeyValuePair<Transform, float>> timers = new List<KeyValuePair<Transform, float>>();

        void Awake()
        {
            PoolManager.Pools[poolName] = this;
        }

        void OnDestroy()
        {
            SpawnPool p;
            if (PoolManager.Pools.TryGetValue(poolName, out p) && ReferenceEquals(p, this)) PoolManager.Pools.Remove(poolName);
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            Transform item = despawned.Find(t => prefabOf[t] == prefab);
            if (item)
            {
                despawned.Remove(item);
            }
            else
            {
                // Made inactive, so it wakes only once placed under the pool.
                bool active = prefab.activeSelf;
                prefab.SetActive(false);
                item = Instantiate(prefab).transform;
                prefab.SetActive(active);
                prefabOf[item] = prefab;
            }
            item.SetParent(transform);
            item.position = pos;
            item.rotation = rot;
            spawned.Add(item);
            item.gameObject.SetActive(true);
            return item;
        }

        public void Despawn(Transform item)
        {
            timers.RemoveAll(x => x.Key == item);
            if (!spawned.Remove(item)) return;
            item.gameObject.SetActive(false);
            despawned.Add(item);
        }

        public void Despawn(Transform item, float seconds)
        {
            timers.Add(new KeyValuePair<Transform, float>(item, seconds));
        }

        public bool IsSpawned(Transform item)
        {
            return spawned.Contains(item);
        }

        void Update()
        {
            for (int i = 0; i < timers.Count; i++) timers[i] = new KeyValuePair<Transform, float>(timers[i].Key, timers[i].Value - Time.deltaTime);
            foreach (var x in timers.FindAll(x => x.Value <= 0.0001f)) Despawn(x.Key);
        }
    }
}
