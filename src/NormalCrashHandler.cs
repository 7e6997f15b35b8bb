/*
 * A pooled burst effect for a normal block. Play tints the sub-particle with the material for the
 * block color, plays the particles, and after 1.5 seconds returns the object to BMPool.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class NormalCrashHandler : BMRecycler 
{
    public ParticleSystem particle;
    public ParticleSystem particleSub;
    public Material[] materialsC;
	//--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void DoDataExchange()
    {
    }
	//=============================================================
    public void Play(BlockColor color)
    {
        StartCoroutine(StartAnimation(color));
    }
	//=============================================================
    IEnumerator StartAnimation(BlockColor _color)
    {
        // Colors at or below 0 have no material, so the coroutine returns at once and plays
        // nothing.
        if ((int)_color <= 0)
        {
            yield break;
        }

        // Materials are indexed from color 1: color 1 uses materialsC[0], color 3 uses
        // materialsC[2].
        particleSub.GetComponent<ParticleSystemRenderer>().material = materialsC[(int)_color - 1];

        particle.Play();

        yield return new WaitForSeconds(1.5f);

        Debugger.Assert(this != null, "NormalCrashHandler == null");
        if (this != null)
        {
            BMPool.Abandon(this.gameObject);
        }
    }
}
