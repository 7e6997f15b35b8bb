/*
 * Shows a colored crystal that breaks after a given time. Play picks the sphere and flower sprites
 * by color. A coroutine then plays the "crystal" sound, waits crushTime, plays the animator's
 * "pang" state and destroys the GameObject 0.6 seconds later.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CubeStateCrashHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public tk2dSprite sphere;
    public tk2dSprite flower;
    public Animator particle;

    private string[] sphereSpriteName = { "crystalBlue02", "crystalRed02", "crystalPurple02", "crystalYellow02", "crystalGreen02", "crystalOrange02" };
    private string[] flowerSpriteName = { "crystalBlue01", "crystalRed01", "crystalPurple01", "crystalYellow01", "crystalGreen01", "crystalOrange01" };
    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion

    public void Play(float crushTime, BlockColor color)
    {
        // BlockColor values are shifted down by one to index the six-entry tables, so value 1 maps
        // to "crystalBlue02" and only values 1 to 6 are valid.
        sphere.SetSprite(sphereSpriteName[(int)color-1]);
        flower.SetSprite(flowerSpriteName[(int)color - 1]);
        StartCoroutine(StartAnimation(crushTime));
    }

    private IEnumerator StartAnimation(float crushTime)
    {
        BMSoundHelper.Play("crystal");

        yield return new WaitForSeconds(crushTime);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "CubeStateCrashHandler == null");
        particle.Play("pang");
        // Total lifetime is crushTime plus 0.6 seconds.
        yield return new WaitForSeconds(0.6f);
        // A destroyed component compares equal to null in Unity, so this skips a second Destroy.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
