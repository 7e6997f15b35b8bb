/*
 * Grows a beam to a given scale and then removes it. Play passes the target scale, an extra delay
 * and a flag to a coroutine. The coroutine plays the "electric" sound, tweens localScale over 0.3
 * seconds and destroys the GameObject.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Holoville.HOTween;

public class CubeBeamHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public Animator animator;

    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion

    //--------------------------------------------------------------
    public void Play(Vector3 scale, float delay, bool useItem)
    {
        StartCoroutine(StartAnimation(scale, delay, useItem));
    }

    //--------------------------------------------------------------
    private IEnumerator StartAnimation(Vector3 scale, float delay, bool useItem)
    {
        if (useItem)
        {
             BMSoundHelper.Play("electric", false);
        }
        else
        {
            BMSoundHelper.Play("electric", false);
        }

        // The coroutine does not wait for the HOTween tween, so the scale change ends well before
        // the destroy.
        HOTween.To(this.transform, 0.3f, new TweenParms().Prop("localScale", scale));

        // The lifetime is 0.84 seconds plus delay; for example, a delay of 0.2 destroys the object
        // 1.04 seconds after Play.
        yield return new WaitForSeconds(0.84f + delay);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "CubeBeamHandler == null");
        // Skips Destroy if Unity already reports the component as destroyed.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
