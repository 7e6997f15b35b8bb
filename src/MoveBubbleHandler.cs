/*
 * Moves a bubble effect to a target and bursts it there. Both coroutines tween the transform for
 * the given time and wait the same time. They then remove the animator's object, run the callback,
 * play the burst particle and sound, wait one more second and destroy the bubble. LayerHandler
 * yields on these coroutines and uses the callback to reset the layer it targets.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System;
using Holoville.HOTween.Core;
using PriveLio.Diagnostics;

public class MoveBubbleHandler : MonoBehaviour, IWidget, IHandlerBase 
{
    public Animator animator;
    public ParticleSystem particle;

    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void DoDataExchange()
    {
    }
    //=============================================================
    public IEnumerator PotionStartAnimation(Vector3 startPosition, Vector3 endPosition, float time, Action callback)
    {
        // A three-point curved path: the start, a midpoint jittered by up to 0.2 on x and y, and
        // the end. From (0, 0) to (2, 2), the midpoint lands between (0.8, 0.8) and (1.2, 1.2).
        Vector3[] path = new Vector3[3];
        Vector3 position1 = startPosition + Vector3.back * 10f;
        Vector3 position2 = endPosition;
        // The end takes the start's z, so the whole path stays in one depth plane.
        position2.z = position1.z;
        path[0] = position1;
		path[1] =  new Vector3( (position1.x + position2.x)/2 + UnityEngine.Random.Range(-0.2f, 0.2f),  (position1.y + position2.y)/2 + UnityEngine.Random.Range(-0.2f, 0.2f), position1.z);
        path[2] = position2;

		TweenParms parms = new TweenParms().Prop("position", new Holoville.HOTween.Plugins.PlugVector3Path(path, PathType.Curved)).Ease(EaseType.EaseInQuad).OnComplete(delegate() {
		});
        HOTween.To(this.transform, time, parms);
        // During the same time, the scale grows to one cell width, from the 0.6 starting scale set
        // by LayerHandler.
        HOTween.To(this.transform, time, new TweenParms().Prop("localScale", Vector3.one * Coordinate.sizeX));

        animator.Play("play");

        // The wait matches the tween length, so the code below runs when the movement ends.
        yield return new WaitForSeconds(time);

        // The animator's object is removed before the burst, so only the particle remains visible.
        if (animator != null) { Destroy(animator.gameObject); }

        if (callback != null)
        {
            // The callback runs before the burst particles start; in LayerHandler it sets the
            // layer to DEFAULT.
            callback();
        }

        particle.Play();
        BMSoundHelper.Play("bubble_sfx2",isLoop: false, 1f);

        yield return new WaitForSeconds(1f);

        Debugger.Assert(this != null, "MoveBubbleHandler == null");
        if (this != null)
        {
            Destroy(this.gameObject);
        }
    }
    //=============================================================
    public IEnumerator BathStartAnimation(Vector3 endPosition, float time, Action callback)
    {
        // The bath flight is a straight line at the bubble's current depth, with no scale tween.
        endPosition.z = this.transform.position.z;
        HOTween.To(this.transform, time, new TweenParms().Prop("position", endPosition));

        yield return new WaitForSeconds(time);

        if (animator != null) { Destroy(animator.gameObject); }

        if (callback != null)
        {
            callback();
        }

        particle.Play();
        BMSoundHelper.Play("bubble_sfx2", isLoop: false, 1f);


        yield return new WaitForSeconds(1f);

        Debugger.Assert(this != null, "MoveBubbleHandler == null");
        if (this != null)
        {
            Destroy(this.gameObject);
        }
    }
}
