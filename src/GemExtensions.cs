using System;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Small transform and tween helpers used by the play scene, the tutorial popup and the puzzle.
/// </summary>
public static class GemExtensions
{
    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        Vector3 pos = transform.localPosition;
        pos.z = z;
        transform.localPosition = pos;
    }

    /// <summary>
    /// Rocks the object about z: +angle, -angle, +angle/2, then back upright, over duration.
    /// </summary>
    public static void ShakeRot(this GameObject gameObject, float duration, float angle)
    {
        Transform t = gameObject.transform;
        float step = duration / 4f;
        Sequence seq = new Sequence(new SequenceParms());
        seq.Append(HOTween.To(t, step, new TweenParms().Prop("localRotation", new Vector3(0f, 0f, angle))));
        seq.Append(HOTween.To(t, step, new TweenParms().Prop("localRotation", new Vector3(0f, 0f, -angle))));
        seq.Append(HOTween.To(t, step, new TweenParms().Prop("localRotation", new Vector3(0f, 0f, angle * 0.5f))));
        seq.Append(HOTween.To(t, step, new TweenParms().Prop("localRotation", Vector3.zero)));
        seq.Play();
    }

    /// <summary>
    /// Hops the object up by height and back, each way taking duration; loops -1 hops for ever.
    /// </summary>
    public static void Bounce(this GameObject gameObject, float duration, int loops, float height, Action onComplete)
    {
        Transform t = gameObject.transform;
        int count = loops < 0 ? -1 : loops * 2;
        HOTween.To(t, duration, new TweenParms().Prop("localPosition", t.localPosition + Vector3.up * height)
            .Ease(EaseType.EaseOutQuad).Loops(count, LoopType.Yoyo).OnComplete(() => { if (onComplete != null) onComplete(); }));
    }
}
