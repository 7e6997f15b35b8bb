/*
 * Plays one of several particle systems, chosen by life, with the "grapefruits" sound, then
 * destroys the GameObject 1.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HoneyCrashHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public ParticleSystem[] particles;

    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion

    public void Play(int life)
    {
        StartCoroutine(StartAnimation(life));
    }

    //--------------------------------------------------------------
    private IEnumerator StartAnimation(int life)
    {
        // life is used directly as an index, so it must be from 0 to particles.Length - 1.
        ParticleSystem particle = particles[life];
        particle.Play();
        BMSoundHelper.Play("grapefruits");

        yield return new WaitForSeconds(1.5f);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "HoneyCrashHandler == null");
        // Skips Destroy if Unity already reports the component as destroyed.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
