/*
 * Shows the Spine drill animation by activating its object. The "item_hammer" sound plays 0.667
 * seconds later, and the GameObject is destroyed 0.5 seconds after that, 1.167 seconds after Play
 * in all.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class DrillCrashHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public Spine.Unity.SkeletonAnimation animator;

    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion

    public void Play()
    {
        StartCoroutine(StartAnimation());
    }

    private IEnumerator StartAnimation()
    {
        animator.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.667f);

        BMSoundHelper.Play("item_hammer");
        yield return new WaitForSeconds(0.5f);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "DrillCrashHandler == null");
        // Skips Destroy if Unity already reports the component as destroyed.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
