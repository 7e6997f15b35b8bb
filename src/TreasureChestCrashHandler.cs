/*
 * Plays its particle system and the sound named by the caller, then destroys its own game object
 * 1.5 seconds later from a coroutine started by Play.
 */
using System.Collections;
using PriveLio.Diagnostics;
using UnityEngine;

public class TreasureChestCrashHandler : MonoBehaviour , IWidget, IHandlerBase 
{
    public ParticleSystem particle;

    public void DoDataExchange()
    {
    }

    public void Play(string soundName)
    {
        StartCoroutine(StartAnimation(soundName));
    }

    IEnumerator StartAnimation(string soundName)
    {
        particle.Play();
        BMSoundHelper.Play(soundName, false);

        yield return new WaitForSeconds(1.5f);
        Debugger.Assert(this != null, "TreasureChestCrashHandler == null");

        if (this != null)
            Destroy(gameObject);
    }
}
