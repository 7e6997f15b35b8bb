/*
 * Plays a particle effect with the "owlcandle" sound, then destroys its own GameObject 1.5 seconds
 * after Play starts the coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LampCrashHandler : MonoBehaviour, IWidget, IHandlerBase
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
        // The sound starts in the same frame as the particle.
        BMSoundHelper.Play("owlcandle");

        yield return new WaitForSeconds(1.5f);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "CageCrashHandler == null");
        // A destroyed component compares equal to null in Unity, so this skips a second Destroy.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
