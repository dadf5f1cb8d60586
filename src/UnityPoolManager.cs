using System.Collections.Generic;
using UnityEngine;

public class UnityPoolManager : SinglentonMonoBehaviour<UnityPoolManager>
{
    private Dictionary<int, List<UnityPoolObject>> pools = new Dictionary<int, List<UnityPoolObject>>();

    /// <summary>
    /// Reactivates a pushed object made from prefab and calls its Create, or instantiates a new one.
    /// </summary>
    public T PopOrCreate<T>(T prefab) where T : UnityPoolObject
    {
        int group = prefab.GetInstanceID();
        List<UnityPoolObject> pool;
        if (pools.TryGetValue(group, out pool))
        {
            while (pool.Count > 0)
            {
                UnityPoolObject pooled = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                // Pushed objects not kept across scene loads are gone.
                if (pooled == null) continue;
                pooled.gameObject.SetActive(true);
                pooled.Create();
                return (T)pooled;
            }
        }
        T created = Instantiate(prefab);
        created.Group = group;
        return created;
    }

    /// <summary>
    /// Deactivates the object and files it in its prefab's pool; false when the pool did not make it.
    /// </summary>
    public bool Push(UnityPoolObject poolObject)
    {
        if (poolObject.Group == 0) return false;
        List<UnityPoolObject> pool;
        if (!pools.TryGetValue(poolObject.Group, out pool))
            pools[poolObject.Group] = pool = new List<UnityPoolObject>();
        if (!pool.Contains(poolObject))
            pool.Add(poolObject);
        poolObject.gameObject.SetActive(false);
        return true;
    }
}
