/*
 * A one-shot crash effect: Play starts a coroutine that plays the particle and the "magicball"
 * sound, waits 1.5 seconds, and then destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class MagicBallCrashHandler : MonoBehaviour, IWidget, IHandlerBase 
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
        BMSoundHelper.Play("magicball",isLoop: false, 1f);

        yield return new WaitForSeconds(1.5f);

        Debugger.Assert(this != null, "MagicBallCrashHandler == null");
        // Unity's overloaded comparison treats a destroyed component as null, so Destroy runs only
        // on an object that is still alive.
        if (this != null)
        {
            Destroy(this.gameObject);
        }
    }
}
