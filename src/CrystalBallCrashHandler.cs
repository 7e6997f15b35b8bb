/*
 * Plays a particle burst with the "ice_destroy" sound, then destroys its own GameObject 1.5
 * seconds later. Play runs this sequence as a coroutine on the component.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Holoville.HOTween;

public class CrystalBallCrashHandler : MonoBehaviour, IWidget, IHandlerBase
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
        // The particle and the sound start in the same frame.
        BMSoundHelper.Play("ice_destroy");

        yield return new WaitForSeconds(1.5f);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "CrystalBallCrashHandler == null");
        // A destroyed component compares equal to null in Unity, so this skips a second Destroy.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
