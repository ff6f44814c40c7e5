using System.Collections.Generic;
using Assets.PrototypingKit.Patterns;
using UnityEngine;

namespace Assets.ObjectPool.Scripts
{
    /// <summary>
    /// Keeps recycled copies of prefabs and hands them out again instead of instantiating new ones.
    /// One sits in the scene; its pools go with it.
    /// </summary>
    public class ObjectPool : Singleton<ObjectPool>
    {
        private readonly Dictionary<GameObject, List<GameObject>> _pooledObjects = new Dictionary<GameObject, List<GameObject>>();
        private readonly Dictionary<GameObject, GameObject> _spawnedObjects = new Dictionary<GameObject, GameObject>();

        public static void CreatePool(GameObject prefab)
        {
            if (!Instance._pooledObjects.ContainsKey(prefab))
            {
                Instance._pooledObjects.Add(prefab, new List<GameObject>());
            }
        }

        /// <summary>
        /// A recycled copy of prefab if there is one, else a new one; placed under parent at position (local).
        /// </summary>
        public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position)
        {
            CreatePool(prefab);
            var pool = Instance._pooledObjects[prefab];

            GameObject obj;
            if (pool.Count > 0)
            {
                obj = pool[0];
                pool.RemoveAt(0);
            }
            else
            {
                obj = Instantiate(prefab);
            }

            obj.transform.SetParent(parent, false);
            obj.transform.localPosition = position;
            obj.SetActive(true);
            Instance._spawnedObjects.Add(obj, prefab);
            return obj;
        }

        /// <summary>
        /// Puts a spawned object back in its pool, switched off.
        /// </summary>
        public static void Recycle(GameObject obj)
        {
            var prefab = Instance._spawnedObjects[obj];
            Instance._spawnedObjects.Remove(obj);
            obj.SetActive(false);
            Instance._pooledObjects[prefab].Add(obj);
        }
    }
}
