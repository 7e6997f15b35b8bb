/*
 * Plays a colored crash effect. Play's color index picks the material for every sub-emitter and
 * which single dust emitter stays active. The main particle then plays, and the GameObject
 * destroys itself 1.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CrystalCrashHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public Material[] materials;
    public ParticleSystem particle;
    public ParticleSystem[] particleSubs;
    public ParticleSystem[] particleDusts;

    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion

    //--------------------------------------------------------------
    public void Play(int color = 0)
    {
        StartCoroutine(StartAnimation(color));
    }

    //--------------------------------------------------------------
    private IEnumerator StartAnimation(int color = 0)
    {
        // color must be a valid index into materials; for example, color 2 gives every sub-emitter
        // materials[2].
        for (int i = 0; i < particleSubs.Length; i++)
        {
            particleSubs[i].GetComponent<ParticleSystemRenderer>().material = materials[color];
        }

        // Only the dust emitter whose index equals color is enabled, so color 2 shows only
        // particleDusts[2]. A color with no matching dust entry leaves all of them disabled.
        for (int i = 0; i < particleDusts.Length; i++)
        {
            if (i == color)
            {
                particleDusts[i].gameObject.SetActive(true);
            }
            else
            {
                particleDusts[i].gameObject.SetActive(false);
            }
        }

        particle.Play();

        yield return new WaitForSeconds(1.5f);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "CrystalCrashHandler == null");
        // Skips Destroy if Unity already reports the component as destroyed.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
