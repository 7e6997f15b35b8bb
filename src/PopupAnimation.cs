/*
 * Slides a popup target in and out with HOTween tweens of its local position. Each coroutine
 * yields one frame at a time until the tween's completion callback sets a local flag. Show jumps
 * the target off its current place and eases it back. Hide eases it away and then snaps it back,
 * so both treat the position at call time as home.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Slides the popup's target in moving toward ShowDirection and out moving toward CloseDirection.
/// </summary>
public class PopupAnimation : MonoBehaviour, IAnimationHandler
{
    [SerializeField]
    GameObject target;

    [SerializeField]
    private float duration = 0.3f;

    [SerializeField]
    private float distance = 20f;

    public DIRECTION ShowDirection = DIRECTION.DOWN;
    public DIRECTION CloseDirection = DIRECTION.UP;

    public IEnumerator CoShowAnimation()
    {
        Vector3 home = target.transform.localPosition;
        // With ShowDirection DOWN and distance 20, Offset is (0,-20,0), so the target starts 20
        // units above home and moves down onto it.
        target.transform.localPosition = home - Offset(ShowDirection);
        bool isComplete = false;
        Move(home, EaseType.EaseOutQuad, () => { isComplete = true; });
        while (isComplete == false)
        {
            yield return null;
        }
    }

    public IEnumerator CoHideAnimation()
    {
        Vector3 home = target.transform.localPosition;
        bool isComplete = false;
        Move(home + Offset(CloseDirection), EaseType.EaseInQuad, () => { isComplete = true; });
        while (isComplete == false)
        {
            yield return null;
        }
        // Back home, so the next show starts from the laid-out place.
        target.transform.localPosition = home;
    }

    void Move(Vector3 to, EaseType ease, TweenDelegate.TweenCallback onComplete)
    {
        HOTween.To(target.transform, duration, new TweenParms().Prop("localPosition", to).Ease(ease).OnComplete(onComplete));
    }

    Vector3 Offset(DIRECTION direction)
    {
        switch (direction)
        {
            case DIRECTION.UP: return Vector3.up * distance;
            case DIRECTION.DOWN: return Vector3.down * distance;
            case DIRECTION.LEFT: return Vector3.left * distance;
            case DIRECTION.RIGHT: return Vector3.right * distance;
            // Any other direction gives no offset, so the tween still runs for the full duration
            // but the target does not move.
            default: return Vector3.zero;
        }
    }
}
