// Stand-in for the PoolManager add-on: a SpawnPool reuses despawned instances of a prefab instead
// of making new ones, and tells the instance OnSpawned / OnDespawned.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    /// <summary>Registers itself under its object's name when it wakes.</summary>
    public class SpawnPool : MonoBehaviour
    {
        [NonSerialized] private readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        [NonSerialized] private readonly HashSet<Transform> despawned = new HashSet<Transform>();

        private void Awake()
        {
            PoolManager.Pools[gameObject.name] = this;
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab.transform, pos, rot);
        }

        /// <summary>Takes a despawned instance of the prefab, or makes one under the pool, and activates it.</summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            Transform instance = despawned.FirstOrDefault(t => t != null && prefabOf[t] == prefab);
            if (instance != null)
            {
                despawned.Remove(instance);
                instance.position = pos;
                instance.localEulerAngles = Vector3.zero;
                instance.gameObject.SetActive(true);
            }
            else
            {
                instance = Instantiate(prefab, pos, rot);
                instance.parent = transform;
                prefabOf[instance] = prefab;
            }
            Host.SendToObject(instance.gameObject, "OnSpawned");
            return instance;
        }

        /// <summary>Deactivates a spawned instance; one already despawned is left alone.</summary>
        public void Despawn(Transform instance)
        {
            if (!prefabOf.ContainsKey(instance) || !despawned.Add(instance))
            {
                return;
            }
            Host.SendToObject(instance.gameObject, "OnDespawned");
            instance.gameObject.SetActive(false);
        }
    }
}
