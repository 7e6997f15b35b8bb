using System.Collections;
using UnityEngine;

/// <summary>
/// Hidden object that lives for the whole run and hosts coroutines for code that has no
/// MonoBehaviour of its own (Tasker, Scene).
/// </summary>
public class TaskRunner : MonoBehaviour
{
    static TaskRunner instance;

    public static TaskRunner Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("TaskRunner");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TaskRunner>();
            }
            return instance;
        }
    }

    public void Run(IEnumerator routine)
    {
        StartCoroutine(routine);
    }
}
