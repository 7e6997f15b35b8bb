/*
 * Bobs the object it sits on up and down forever after SetData, and kills that tween when the
 * object is disabled.
 */
using Holoville.HOTween;
using UnityEngine;

public class TutorialArrowHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public TutorialArrowHandler()
    {
    }

    public void SetData()
    {
        Play();
        DoDataExchange();
    }

    public void DoDataExchange()
    {
    }

    void OnDisable()
    {
        Stop();
    }

    void Play()
    {
        Vector3 position = transform.localPosition;
        // Starting 0.2 below and tweening to 0.2 above centres the yoyo on the original spot, e.g.
        // y = 1 moves between 0.8 and 1.2.
        transform.localPosition = new Vector3(position.x, position.y - 0.2f, position.z);

        HOTween.To(transform, 1.0f, new TweenParms()
                .Prop("localPosition", new Vector3(position.x, position.y + 0.2f, position.z))
                .Loops(-1, LoopType.Yoyo)
                .Id(gameObject.GetInstanceID().ToString()));
    }

    void Stop()
    {
        HOTween.Kill(gameObject.GetInstanceID().ToString());
    }
}
