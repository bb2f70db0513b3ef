using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

/// <summary>
/// Pools clones of molds loaded by name through Resources. GetItem hands out a free clone (or a
/// new one), Abandon deactivates a clone and makes it free again. A clone is named after its mold,
/// so "Effect" clones can be found by name. Free clones wait under a DontDestroyOnLoad object
/// named "BMPool", so they outlive scene changes; clones destroyed with a scene are dropped.
/// </summary>
public static class BMPool
{
    class Pool
    {
        public GameObject mold;
        public List<GameObject> freeItems = new List<GameObject>();
        public List<GameObject> usingItems = new List<GameObject>();
    }

    static Dictionary<string, Pool> pools = new Dictionary<string, Pool>();
    static Dictionary<GameObject, Pool> owners = new Dictionary<GameObject, Pool>();
    static GameObject root;

    static BMPool()
    {
        // An app restart destroys every clone, so the pools start empty again.
        Engine.Resetting += () =>
        {
            pools.Clear();
            owners.Clear();
            root = null;
        };
    }

    static Pool GetPool(string mold)
    {
        Pool pool;
        if (!pools.TryGetValue(mold, out pool))
        {
            pool = new Pool();
            pool.mold = Resources.Load<GameObject>(mold);
            Debugger.Assert(pool.mold != null, "BMPool : mold not found : " + mold);
            pools.Add(mold, pool);
        }
        return pool;
    }

    static Transform Root
    {
        get
        {
            if (root == null)
            {
                root = new GameObject("BMPool");
                Object.DontDestroyOnLoad(root);
            }
            return root.transform;
        }
    }

    static GameObject Create(Pool pool, string mold)
    {
        GameObject obj = Object.Instantiate(pool.mold);
        obj.name = mold;
        owners[obj] = pool;
        return obj;
    }

    /// <summary>
    /// Takes the most recently abandoned clone, or makes a new one, puts it under parent (keeping
    /// its local pose), activates it and calls BMRecycler.Reset.
    /// </summary>
    public static GameObject GetItem(string mold, Transform parent = null)
    {
        Pool pool = GetPool(mold);
        GameObject obj = null;
        while (obj == null && pool.freeItems.Count > 0)
        {
            obj = pool.freeItems[pool.freeItems.Count - 1];
            pool.freeItems.RemoveAt(pool.freeItems.Count - 1);
        }
        if (obj == null)
        {
            obj = Create(pool, mold);
        }
        pool.usingItems.Add(obj);

        obj.transform.SetParent(parent, false);
        obj.SetActive(true);

        BMRecycler recycler = obj.GetComponent<BMRecycler>();
        if (recycler != null)
        {
            recycler.Reset();
        }
        return obj;
    }

    public static T GetItem<T>(string mold, Transform parent = null) where T : Component
    {
        return GetItem(mold, parent).GetComponent<T>();
    }

    /// <summary>
    /// Deactivates obj and frees it for reuse under the pool object. Abandoning a free clone again
    /// does nothing more; an object that is no clone is only deactivated.
    /// </summary>
    public static void Abandon(GameObject obj)
    {
        Pool pool;
        bool free = owners.TryGetValue(obj, out pool) && pool.usingItems.Remove(obj);
        if (free)
        {
            pool.freeItems.Add(obj);
        }
        obj.SetActive(false);
        if (free)
        {
            obj.transform.SetParent(Root, false);
        }
    }

    /// <summary>
    /// A copy of the clones in use, so the caller can abandon them while walking it.
    /// </summary>
    public static List<GameObject> GetUsingItems(string mold)
    {
        Pool pool = GetPool(mold);
        pool.usingItems.RemoveAll(obj => obj == null);
        return new List<GameObject>(pool.usingItems);
    }

    /// <summary>
    /// Makes inactive clones until the pool holds count clones in all.
    /// </summary>
    public static void WarmUpItem(string mold, int count)
    {
        Pool pool = GetPool(mold);
        pool.freeItems.RemoveAll(obj => obj == null);
        pool.usingItems.RemoveAll(obj => obj == null);
        for (int i = pool.freeItems.Count + pool.usingItems.Count; i < count; ++i)
        {
            GameObject obj = Create(pool, mold);
            obj.SetActive(false);
            obj.transform.SetParent(Root, false);
            pool.freeItems.Add(obj);
        }
    }
}
