/*
 * Play starts a coroutine that fires the particle and magicball sound, waits 1.5 seconds, then
 * destroys this game object.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class BathCrashHandler : MonoBehaviour, IWidget
{
	public ParticleSystem particle;

    public void DoDataExchange()
    {}

    public void Play()
    {
        StartCoroutine(StartAnimation());
    }

    IEnumerator StartAnimation()
    {
        particle.Play();    
        BMSoundHelper.Play("magicball");

        yield return new WaitForSeconds(1.5f);

        Debugger.Assert(this != null , "BathCrashHandler == null");

        // Unity's != treats an already destroyed object as null.
        if(this != null)
        {
            Destroy(gameObject);
        }
    }
}
