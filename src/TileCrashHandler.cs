/*
 * Plays one of several tile-break particle systems, chosen by the remaining life, together with
 * the "tile" sound. It destroys its own game object 1.5 seconds later.
 */
using System.Collections;
using PriveLio.Diagnostics;
using UnityEngine;

public class TileCrashHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public ParticleSystem[] particles;

    Vector3[] positions = { Vector3.zero, new Vector3(-0.2f, 0.13f, -1f), new Vector3(0.23f, -0.26f, -1f), new Vector3(-0.2f, -0.26f, -1f), new Vector3(0.23f, 0.13f, -1f) };

    public void DoDataExchange()
    {
        
    }

    public void Play(int life)
    {
        StartCoroutine(StartAnimation(life));
    }

    IEnumerator StartAnimation(int life)
    {
        // A negative life ends the coroutine at once, with no effect and without destroying the
        // object.
        if (life < 0)
            yield break;

        ParticleSystem particle = particles[life];
        // life indexes both arrays, e.g. life 2 plays particles[2] at (0.23, -0.26, -1); positions
        // has five entries, so life must be 4 or less.
        particle.gameObject.transform.localPosition = positions[life];
        particle.Play();

        BMSoundHelper.Play("tile", false);

        yield return new WaitForSeconds(1.5f);

        Debugger.Assert(this != null, "NormalCrashHandler == null");

        if (this != null)
            Destroy(gameObject);
    }
}
