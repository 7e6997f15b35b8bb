/*
 * Plays its particle system with the "tile" sound, then destroys its own game object 1.5 seconds
 * later from a coroutine started by Play.
 */
using System.Collections;
using PriveLio.Diagnostics;
using UnityEngine;

public class StoneCrashHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public ParticleSystem particle;

    public void DoDataExchange()
    {
        
    }

    public void Play()
    {
        StartCoroutine(StartAnimation());
    }

    IEnumerator StartAnimation()
    {
        particle.Play();

        BMSoundHelper.Play("tile", false);

        yield return new WaitForSeconds(1.5f);

        Debugger.Assert(this != null, "StonCrashHandler == null");

        if (this != null)
            Destroy(gameObject);
    }
}
