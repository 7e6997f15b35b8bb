using UnityEngine;
using PriveLio.Diagnostics;

/// <summary>
/// A prefab made by Widget.Create; DoDataExchange fills it from its data.
/// </summary>
public interface IWidget : IHandlerBase
{
}

/// <summary>
/// Prefab factory: every widget prefab is named after its handler class.
/// </summary>
public static class Widget
{
    public static T Create<T>() where T : Component
    {
        string name = typeof(T).Name;
        GameObject prefab = Resources.Load<GameObject>(name);
        Debugger.Assert(prefab != null, "Widget prefab missing: " + name);

        GameObject go = Object.Instantiate(prefab);
        go.name = name;
        return go.GetComponent<T>();
    }
}
