// Stand-in for the Fast Pool plug-in (FastPoolManager, FastPool): one pool per prefab; FastDestroy
// turns a copy off and keeps it, FastInstantiate hands a kept copy back on, or makes a new one.
using System.Collections.Generic;
using UnityEngine;

public static class FastPoolManager
{
    static readonly Dictionary<GameObject, FastPool> pools = new Dictionary<GameObject, FastPool>();

    public static FastPool GetPool(GameObject prefab, bool createIfNotExists = true)
    {
        if (prefab == null) return null;
        if (!pools.TryGetValue(prefab, out FastPool pool) && createIfNotExists)
            pools[prefab] = pool = new FastPool(prefab);
        return pool;
    }
}

public class FastPool
{
    readonly GameObject prefab;
    readonly Stack<GameObject> cache = new Stack<GameObject>();

    internal FastPool(GameObject prefab) { this.prefab = prefab; }

    public GameObject FastInstantiate(Transform parent = null)
    {
        while (cache.Count > 0)
        {
            GameObject kept = cache.Pop();
            if (kept == null) continue;   // taken by a scene change or Destroy
            kept.transform.parent = parent;
            kept.SetActive(true);
            return kept;
        }
        GameObject copy = Object.Instantiate(prefab);
        if (parent != null) copy.transform.parent = parent;
        return copy;
    }

    public void FastDestroy(GameObject obj)
    {
        if (obj == null) return;
        obj.SetActive(false);
        if (!cache.Contains(obj)) cache.Push(obj);
    }
}
