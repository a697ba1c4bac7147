/*
 * Keeps one list of instances for each prefab, with the prefab object as the key. Spawn drops
 * destroyed entries, reuses the first inactive instance by moving and reactivating it, and
 * otherwise creates and records a new one. Despawn sends OnDespawn and then deactivates the
 * instance, which makes it free for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TanksMP
{
    /// <summary>
    /// Reuses despawned instances of a prefab instead of making new ones.
    /// </summary>
    public static class PoolManager
    {
        private static readonly Dictionary<GameObject, List<GameObject>> Pools = new Dictionary<GameObject, List<GameObject>>();

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            List<GameObject> pool;
            if (!Pools.TryGetValue(prefab, out pool))
            {
                pool = Pools[prefab] = new List<GameObject>();
            }
            // !instance uses Unity's object equality, which is true for destroyed objects, so they
            // are pruned before the search.
            pool.RemoveAll(instance => !instance);

            // The first inactive instance found is reused; a new one is created only when every
            // instance is active.
            var obj = pool.Find(instance => !instance.activeInHierarchy);
            if (obj == null)
            {
                obj = Object.Instantiate(prefab, position, rotation);
                pool.Add(obj);
                return obj;
            }
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            obj.SetActive(true);
            return obj;
        }

        public static void Despawn(GameObject instance)
        {
            instance.SendMessage("OnDespawn");
            instance.SetActive(false);
        }
    }
}
