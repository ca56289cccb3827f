// Replacement of the PoolManager library (PathologicalGames): a SpawnPool registers itself under its
// poolName, spawns copies of a prefab (reusing despawned ones) and despawns them, at once or after a delay.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
        readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();
        readonly List<Transform> spawned = new List<Transform>();
        readonly List<Transform> despawned = new List<Transform>();

        void Awake()
        {
            PoolManager.Pools[poolName] = this;
        }

        /// <summary>Reuses a despawned copy of the prefab or makes one, parents and activates it.</summary>
        public Transform Spawn(GameObject prefab, Transform parent)
        {
            var instance = despawned.FirstOrDefault(t => t && prefabOf[t] == prefab);
            if (instance)
            {
                despawned.Remove(instance);
            }
            else
            {
                instance = Instantiate(prefab).transform;
                prefabOf[instance] = prefab;
            }
            instance.SetParent(parent);
            instance.gameObject.SetActive(true);
            spawned.Add(instance);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance)) return;
            instance.gameObject.SetActive(false);
            instance.SetParent(transform);
            despawned.Add(instance);
        }

        public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnLater(instance, seconds));

        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Despawn(instance);
        }

        /// <summary>Despawns every spawned copy now; delayed despawns still waiting are dropped.</summary>
        public void DespawnAll()
        {
            StopAllCoroutines();
            foreach (var instance in spawned.ToList()) Despawn(instance);
        }
    }
}
