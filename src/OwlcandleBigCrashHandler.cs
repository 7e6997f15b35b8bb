/*
 * A one-shot crash effect that picks one of two particle systems by life, activates and plays it
 * with the "owlcandle" sound, and destroys its own GameObject after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

using PriveLio.Diagnostics;

public class OwlcandleBigCrashHandler : MonoBehaviour, IWidget, IHandlerBase 
{
    public ParticleSystem[] particles;

    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void DoDataExchange()
    {
    }
    //=============================================================
    public void Play(int life)
    {
        StartCoroutine(StartAnimation(life));
    }
    //=============================================================
    IEnumerator StartAnimation(int life)
    {
        // A life of 0 or less uses particles[0]; any positive life uses particles[1].
        int particleIndex = (life <= 0) ? 0 : 1;
        ParticleSystem particle = particles[particleIndex];

        // The chosen system is activated before Play, so it can start even if it was inactive.
        particle.gameObject.SetActive(true);
        particle.Play();
        BMSoundHelper.Play("owlcandle", isLoop: false, 1f);

        yield return new WaitForSeconds(1.5f);

        Debugger.Assert(this != null, "OwlcandleBigCrashHandler == null");
        if (this != null)
        {
            Destroy(this.gameObject);
        }
    }
}
