/*
 * Plays a particle effect with the "brooch" sound, then destroys its own GameObject 1.5 seconds
 * after Play. Play runs this sequence as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Holoville.HOTween;

public class CrystalBallOnHandler : MonoBehaviour, IWidget, IHandlerBase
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
        BMSoundHelper.Play("brooch");

        yield return new WaitForSeconds(1.5f);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "CrystalBallOnHandler == null");
        // A destroyed component compares equal to null in Unity, so this skips a second Destroy.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
