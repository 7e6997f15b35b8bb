/*
 * Stores a rose's remaining life. When SetData receives zero, it enables the animator and plays
 * the "goldenrose" sound 0.2 seconds later through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GoldenRoseHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public Animator particle;

    private int life = 1;
    #region IWidget members
    void OnDestroy()
    {
        StopCoroutine(CoDelaySound());
    }

    public void SetData(int _life)
    {
        life = _life;
        // Any nonzero life only stores the value and leaves the animator as it was.
        if (life == 0)
        {                                                                                       
            particle.enabled = true;
            StartCoroutine(CoDelaySound());
        }

        DoDataExchange();
    }

    public void DoDataExchange()
    {
    }
    #endregion

    private IEnumerator CoDelaySound()
    {
        yield return new WaitForSeconds(0.2f);
        BMSoundHelper.Play("goldenrose");
    }
}
