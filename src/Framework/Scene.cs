using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using PriveLio.Diagnostics;

/// <summary>
/// Scenes and popups by name. Each is a prefab of that name carrying its handler (a popup's
/// handler is named name + "Handler"), made once under Director.gameScene and reused.
/// A scene change leaves the old scene (OnLeaveScene) and enters the new one (OnEnterScene, then
/// OnDidEnterScene). A popup opens with OnEnterPopup, OnDidEnterPopup and its show animation, and
/// closes with OnWillLeavePopup, its hide animation and OnLeavePopup; then its onClose gets the
/// result and the next queued popup opens.
/// </summary>
public static class Scene
{
    class Popup
    {
        public string name;
        public object param;
        public Action<object> onClose;
        public GameObject root;
        public bool closing;
    }

    /// <summary>
    /// Hidden object whose Update routes the back key.
    /// </summary>
    class Runner : MonoBehaviour
    {
        bool wasHeld;

        void Update()
        {
            bool held = Input.GetKey(KeyCode.Escape);
            bool pressed = Input.GetKeyDown(KeyCode.Escape) || (held && !wasHeld);
            wasHeld = held;
            if (pressed && enableEscape && !IsLocked)
            {
                Escape();
            }
        }
    }

    static Dictionary<string, GameObject> scenes = new Dictionary<string, GameObject>();
    static Dictionary<string, GameObject> popupObjects = new Dictionary<string, GameObject>();
    static List<Popup> open = new List<Popup>();
    static List<Popup> queue = new List<Popup>();
    static List<string> history = new List<string>();
    static GameObject current;
    static Runner runner;
    static bool enableEscape;

    public static bool IsLocked { get; private set; }

    public static bool EnableAndroidEscapeEvent
    {
        get { return enableEscape; }
        set
        {
            enableEscape = value;
            EnsureRunner();
        }
    }

    /// <summary>
    /// Changes scene on the next frame, after every Start of this frame has run.
    /// </summary>
    public static void ChangeTo(string name, object param = null)
    {
        EnsureRunner();
        TaskRunner.Instance.Run(CoChangeTo(name, param));
    }

    static IEnumerator CoChangeTo(string name, object param)
    {
        yield return null;
        if (current != null)
        {
            foreach (IGameScene scene in current.GetComponents<IGameScene>())
            {
                scene.OnLeaveScene();
            }
            current.SetActive(false);
        }

        GameObject next = SceneObject(name);
        current = next;
        history.Add(name);

        next.SetActive(true);
        foreach (IHandlerBase handler in next.GetComponents<IHandlerBase>())
        {
            handler.DoDataExchange();
        }
        foreach (IGameScene scene in next.GetComponents<IGameScene>())
        {
            scene.OnEnterScene(param);
        }
        Call(next, "OnDidEnterScene");
    }

    public static void ClearHistory()
    {
        history.Clear();
    }

    /// <summary>
    /// Opens the popup now, on top of any open ones.
    /// </summary>
    public static void ShowPopup(string name, object param = null, Action<object> onClose = null)
    {
        Open(new Popup { name = name, param = param, onClose = onClose });
    }

    /// <summary>
    /// Opens the popup once the popups open or queued before it have closed.
    /// </summary>
    public static void QueuePopup(string name, object param = null, Action<object> onClose = null)
    {
        Popup popup = new Popup { name = name, param = param, onClose = onClose };
        if (open.Count == 0 && queue.Count == 0)
        {
            Open(popup);
        }
        else
        {
            queue.Add(popup);
        }
    }

    /// <summary>
    /// Closes the topmost open popup of that name; its onClose gets the result.
    /// </summary>
    public static void ClosePopup(string name, object result = null)
    {
        Popup popup = open.FindLast(p => p.name == name && !p.closing);
        if (popup == null)
        {
            return;
        }
        popup.closing = true;

        TaskRunner.Instance.Run(CoClose(popup, result, popup.root.GetComponent<IAnimationHandler>()));
    }

    public static void Lock(bool on, string msg = "")
    {
        IsLocked = on;
    }

    public static void Unlock()
    {
        Lock(false);
    }

    /// <summary>
    /// The scene or popup object that holds the given object, or null.
    /// </summary>
    public static GameObject FindSceneRoot(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (scenes.ContainsValue(t.gameObject) || open.Exists(p => p.root == t.gameObject))
            {
                return t.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// World bounds of the object's renderers, or empty bounds at its position.
    /// </summary>
    public static Bounds GetBound(GameObject go)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        if (renderers == null || renderers.Length == 0)
        {
            return new Bounds(go.transform.position, Vector3.zero);
        }

        Bounds bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
        return bounds;
    }

    /// <summary>
    /// Forgets every scene, popup and setting (for a fresh start in tests).
    /// </summary>
    public static void Reset()
    {
        scenes.Clear();
        popupObjects.Clear();
        open.Clear();
        queue.Clear();
        history.Clear();
        current = null;
        enableEscape = false;
        Unlock();
    }

    static void Open(Popup popup)
    {
        EnsureRunner();

        popup.root = PopupObject(popup.name);
        open.Add(popup);

        popup.root.SetActive(true);
        foreach (IHandlerBase handler in popup.root.GetComponents<IHandlerBase>())
        {
            handler.DoDataExchange();
        }
        foreach (IPopupWnd wnd in popup.root.GetComponents<IPopupWnd>())
        {
            wnd.OnEnterPopup(popup.param);
        }
        Call(popup.root, "OnDidEnterPopup");

        IAnimationHandler animation = popup.root.GetComponent<IAnimationHandler>();
        if (animation != null)
        {
            TaskRunner.Instance.Run(animation.CoShowAnimation());
        }
    }

    static IEnumerator CoClose(Popup popup, object result, IAnimationHandler animation)
    {
        Call(popup.root, "OnWillLeavePopup");
        // The popup finishes closing after the frame of the call, as its hide takes at least a frame.
        if (animation != null)
        {
            yield return TaskRunner.Instance.StartCoroutine(animation.CoHideAnimation());
        }
        else
        {
            yield return null;
        }
        foreach (IPopupWnd wnd in popup.root.GetComponents<IPopupWnd>())
        {
            wnd.OnLeavePopup();
        }

        popup.root.SetActive(false);
        open.Remove(popup);
        GameObject kept;
        if (!popupObjects.TryGetValue(popup.name, out kept) || kept != popup.root)
        {
            UnityEngine.Object.Destroy(popup.root);
        }

        if (popup.onClose != null)
        {
            popup.onClose(result);
        }

        if (open.Count == 0 && queue.Count > 0)
        {
            Popup next = queue[0];
            queue.RemoveAt(0);
            Open(next);
        }
    }

    static void Escape()
    {
        Popup top = open.FindLast(p => !p.closing);
        GameObject target = top != null ? top.root : current;
        if (target != null)
        {
            Call(target, "OnEscape");
        }
    }

    static GameObject SceneObject(string name)
    {
        GameObject go;
        if (scenes.TryGetValue(name, out go) && go != null)
        {
            return go;
        }

        // Director.Awake may have made this scene already.
        Transform parent = Parent();
        Transform made = parent != null ? parent.Find(name) : null;
        go = made != null ? made.gameObject : Create(name);
        scenes[name] = go;
        return go;
    }

    /// <summary>
    /// The popup's kept object, or a new one when it is missing or already open.
    /// </summary>
    static GameObject PopupObject(string name)
    {
        GameObject go;
        if (popupObjects.TryGetValue(name, out go) && go != null && !open.Exists(p => p.root == go))
        {
            return go;
        }

        go = Create(name);
        if (!popupObjects.ContainsKey(name) || popupObjects[name] == null)
        {
            popupObjects[name] = go;
        }
        return go;
    }

    static GameObject Create(string name)
    {
        GameObject prefab = Resources.Load<GameObject>(name);
        Debugger.Assert(prefab != null, "Scene prefab missing: " + name);

        Transform parent = Parent();
        GameObject go = parent != null ? UnityEngine.Object.Instantiate(prefab, parent) : UnityEngine.Object.Instantiate(prefab);
        go.name = name;
        return go;
    }

    static Transform Parent()
    {
        if (SingletonMonoBehaviour<Director>.HasInstance && Director.Instance.gameScene != null)
        {
            return Director.Instance.gameScene.transform;
        }
        return null;
    }

    static void EnsureRunner()
    {
        if (runner == null)
        {
            GameObject go = new GameObject("SceneRunner");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
    }

    /// <summary>
    /// Calls the parameterless method of that name, of any visibility, on each component.
    /// </summary>
    static void Call(GameObject go, string method)
    {
        foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (info != null)
            {
                info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }
}
