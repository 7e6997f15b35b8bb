using UnityEngine;

/// <summary>
/// One object of T per run: the scene's object registers itself in Awake, a later one destroys
/// itself, and the first use with none in the scene makes a GameObject named after T.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                instance = go.AddComponent<T>();
            }
            return instance;
        }
    }

    /// <summary>
    /// True when an instance is registered; unlike Instance it never creates one.
    /// </summary>
    public static bool HasInstance
    {
        get { return instance != null; }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// False for a duplicate, which is being destroyed.
    /// </summary>
    protected bool IsValid()
    {
        return instance == this;
    }
}
