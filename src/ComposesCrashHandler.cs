/*
 * Plays an attached particle effect once, then destroys its own GameObject 0.6 seconds after Play
 * starts the coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ComposesCrashHandler : MonoBehaviour, IWidget, IHandlerBase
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
        yield return new WaitForSeconds(0.6f);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "ComposesCrashHandler == null");
        // Unity makes a destroyed component compare equal to null, so Destroy is skipped if the
        // object is already gone.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
