using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resource cache of the prefabs that are pooled or spawned by name. CGameManager names the
/// Resources folders once with Load; Get finds a prefab by its name in those folders, in the order
/// they were named, and keeps it for the next call.
/// </summary>
public static class RSC
{
    //========== [멤버 변수 선언부]
    private static List<string> folders = new List<string>();
    private static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
    //==========



    //========== [함수 선언부]
    public static void Load(string folder)
    {
        if (folders.Contains(folder) == false)
        {
            folders.Add(folder);
        }
    }

    /// <summary>
    /// Null, with an error in the log, when no named folder holds the prefab.
    /// </summary>
    public static GameObject Get(string name)
    {
        GameObject prefab;
        if (cache.TryGetValue(name, out prefab) && prefab != null)
        {
            return prefab;
        }

        foreach (string folder in folders)
        {
            prefab = Resources.Load<GameObject>(folder + "/" + name);
            if (prefab != null)
            {
                cache[name] = prefab;
                return prefab;
            }
        }

        Debug.LogError("[RSC] prefab not found : " + name);
        return null;
    }

    /// <summary>
    /// A new copy of the named prefab, outside any pool.
    /// </summary>
    public static GameObject Instance(string name)
    {
        return Object.Instantiate(Get(name));
    }
    //==========
}
