/*
 * Keeps one stack of inactive objects per pool name. Create instantiates the pool's prefab and
 * records the object's pool in poolOf. GetItem reuses a free object or creates one, then reparents
 * and activates it. Abandon deactivates an object and puts it back on its pool's stack. WarmUpItem
 * fills a pool's stack in advance.
 */
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

/// <summary>
/// Base of the pooled prefabs; BMPool.Abandon hands them back.
/// </summary>
public class BMRecycler : MonoBehaviour
{
}

/// <summary>
/// Object pools by name: pool "NormalCrash" holds copies of the prefab "NormalCrashHandler".
/// An abandoned object is deactivated and handed out again by the next GetItem.
/// </summary>
public static class BMPool
{
    static Dictionary<string, Stack<GameObject>> free = new Dictionary<string, Stack<GameObject>>();
    /// <summary>
    /// Abandon returns only objects found here, so an object that Create did not make is just
    /// deactivated.
    /// </summary>
    static Dictionary<GameObject, string> poolOf = new Dictionary<GameObject, string>();

    public static T GetItem<T>(string pool, Transform parent = null) where T : Component
    {
        GameObject go = null;
        Stack<GameObject> stack = Free(pool);
        // A destroyed GameObject compares equal to null, so such entries are dropped and popping
        // goes on.
        while (go == null && stack.Count > 0)
        {
            go = stack.Pop();
        }
        if (go == null)
        {
            go = Create(pool);
        }

        go.transform.parent = parent;
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    public static void Abandon(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        go.SetActive(false);

        string pool;
        // The Contains check keeps a second Abandon from pushing the object twice, which would let
        // two GetItem calls hand out the same object.
        if (poolOf.TryGetValue(go, out pool) && !Free(pool).Contains(go))
        {
            Free(pool).Push(go);
        }
    }

    public static void WarmUpItem(string pool, int count)
    {
        Stack<GameObject> stack = Free(pool);
        // Fills up to count free objects in all: with count 5 and 3 free it creates 2.
        while (stack.Count < count)
        {
            GameObject go = Create(pool);
            go.SetActive(false);
            stack.Push(go);
        }
    }

    static Stack<GameObject> Free(string pool)
    {
        Stack<GameObject> stack;
        if (!free.TryGetValue(pool, out stack))
        {
            stack = new Stack<GameObject>();
            free[pool] = stack;
        }
        return stack;
    }

    static GameObject Create(string pool)
    {
        GameObject prefab = Resources.Load<GameObject>(pool + "Handler");
        Debugger.Assert(prefab != null, "Pool prefab missing: " + pool);

        GameObject go = Object.Instantiate(prefab);
        go.name = pool;
        poolOf[go] = pool;
        return go;
    }
}
