/*
 * Plays a particle effect with a sound chosen by life, then destroys the GameObject 1.5 seconds
 * after Play.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HoneyjarCrashHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public ParticleSystem particle;

    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion

    //--------------------------------------------------------------
    public void Play(int life)
    {
        StartCoroutine(StartAnimation(life));
    }

    //--------------------------------------------------------------
    private IEnumerator StartAnimation(int life)
    {
        particle.Play();

        // Zero or negative life plays "honeyjar"; any positive life, for example 2, plays
        // "honeyjar_1".
        if (life <= 0)
        {
            BMSoundHelper.Play("honeyjar");
        }
        else
        {
            BMSoundHelper.Play("honeyjar_1");
        }

        yield return new WaitForSeconds(1.5f);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "HoneyjarCrashHandler == null");
        // A destroyed component compares equal to null in Unity, so this skips a second Destroy.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
