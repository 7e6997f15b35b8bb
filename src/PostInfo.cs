using UnityEngine;
using Data;
using TMPro;
using System.Collections;


/// <summary>
/// Shows a badge with the number of pending mailbox posts, subscribing to `PostSystem.OnChangePost`
/// while enabled and unsubscribing when disabled.
/// </summary>
public class PostInfo : MonoBehaviour
{
    public GameObject bg;
    public GameObject postCountBg;
    public TextMeshPro postCount;

    Coroutine startRoutine;

    void OnEnable()
    {
        // The handle is kept so a disable before the coroutine finishes can stop it.
        startRoutine = StartCoroutine(CoStart());
    }

    void OnDisable()
    {
        if (startRoutine != null)
            StopCoroutine(startRoutine);
        PostSystem.OnChangePost -= SetPostState;
    }

    IEnumerator CoStart()
    {
        // Subscription and the first refresh happen only after the end of the frame.
        yield return new WaitForEndOfFrame();
        PostSystem.OnChangePost += SetPostState;
        SetPostState();
    }

    void SetPostState()
    {
        // An empty or null post list hides the badge.
        if (DataContainer<Root>.Data.gamedata.record.postSystem != null && DataContainer<Root>.Data.gamedata.record.postSystem.Count > 0)
        {
            postCountBg.SetActive(true);
            postCount.text = string.Format("{0}", DataContainer<Root>.Data.gamedata.record.postSystem.Count);
        }
        else
        {
            postCountBg.SetActive(false);
        }
    }
    /// <summary>
    /// Plays the click sound and queues the mailbox popup.
    /// </summary>
    void OnClickPost()
    {
        BMSoundHelper.Play("button_click");

        Scene.QueuePopup("PostPopup");
    }
}
