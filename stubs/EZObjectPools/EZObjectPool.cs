// Stand-in for EZObjectPools: a pool of inactive copies of a template; an object is free again once deactivated.
using System.Collections.Generic;
using UnityEngine;

namespace EZObjectPools
{
    public class EZObjectPool : MonoBehaviour
    {
        static readonly Dictionary<string, EZObjectPool> sharedPools = new Dictionary<string, EZObjectPool>();

        public GameObject Template;
        public string PoolName;
        public int PoolSize;
        public bool AutoResize;
        public bool Shared;
        public List<GameObject> ObjectList = new List<GameObject>();

        static EZObjectPool()
        {
            Engine.Resetting += sharedPools.Clear;
        }

        // A new pool object named poolName holding size copies of template (made now if instantiateImmediate,
        // else as asked for); a shared pool of that name that still exists is given back instead.
        public static EZObjectPool CreateObjectPool(GameObject template, string poolName, int size, bool autoResize, bool instantiateImmediate, bool shared)
        {
            if (shared && sharedPools.TryGetValue(poolName, out EZObjectPool existing) && existing != null) return existing;
            EZObjectPool pool = new GameObject(poolName).AddComponent<EZObjectPool>();
            pool.Template = template;
            pool.PoolName = poolName;
            pool.PoolSize = size;
            pool.AutoResize = autoResize;
            pool.Shared = shared;
            if (shared) sharedPools[poolName] = pool;
            if (instantiateImmediate)
                for (int i = 0; i < size; i++) pool.AddObject();
            return pool;
        }

        GameObject AddObject()
        {
            GameObject go = (GameObject)Instantiate(Template, transform);
            go.name = Template.name;
            go.SetActive(false);
            ObjectList.Add(go);
            return go;
        }

        // Hands out an inactive copy placed at position and rotation and activated; false when all are in use
        // and the pool may not grow.
        public bool TryGetNextObject(Vector3 position, Quaternion rotation, out GameObject obj)
        {
            // A pool set up in a scene whose file is not here (a placeholder) copies a blank prefab and grows.
            if (Template == null && gameObject.isPlaceholder)
            {
                Template = Resources.Load<GameObject>(name);
                AutoResize = true;
            }
            ObjectList.RemoveAll(o => o == null);
            obj = ObjectList.Find(o => !o.activeSelf);
            if (obj == null)
            {
                if (ObjectList.Count >= PoolSize && !AutoResize) return false;
                obj = AddObject();
            }
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            obj.SetActive(true);
            return true;
        }
    }
}
