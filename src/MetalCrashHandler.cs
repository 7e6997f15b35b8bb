/*
 * A one-shot crash effect: Play starts a coroutine that plays the particle and the "metal" sound,
 * waits 1.5 seconds, and then destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class MetalCrashHandler : MonoBehaviour, IWidget, IHandlerBase 
{
    public ParticleSystem particle;
    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void DoDataExchange()
    {
    }
    //=============================================================
    public void Play()
    {
        StartCoroutine(StartAnimation());
    }
    //=============================================================
    IEnumerator StartAnimation()
    {
        particle.Play();

        BMSoundHelper.Play("metal", isLoop: false, 1f);
        yield return new WaitForSeconds(1.5f);

        Debugger.Assert(this != null, "MetalCrashHandler == null");
        // A destroyed component compares equal to null in Unity, so this runs Destroy only while
        // the object still exists.
        if (this != null)
        {
            Destroy(this.gameObject);
        }
    }
}
