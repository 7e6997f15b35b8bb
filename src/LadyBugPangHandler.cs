/*
 * Plays an attached particle effect once, then destroys its own GameObject 1.0 second after Play
 * starts the coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Holoville.HOTween;

public class LadyBugPangHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public ParticleSystem particle;

    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion

    //--------------------------------------------------------------
    public void Play()
    {
        StartCoroutine(StartAnimation());
    }

    //--------------------------------------------------------------
    private IEnumerator StartAnimation()
    {
        particle.Play();

        yield return new WaitForSeconds(1.0f);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "LadyBugPangHandler == null");
        // A destroyed component compares equal to null in Unity, so this skips a second Destroy.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
