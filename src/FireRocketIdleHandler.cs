/*
 * Holds the two sprites of an idle rocket and can flash them as a hint. StartHintAnimation dims
 * both to gray and back in a looping HOTween sequence tagged with the GameObject's instance ID.
 * StopHintAnimation finishes that sequence and restores full white. The IDs match, so each call
 * can find the sequence started before it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Holoville.HOTween;

public class FireRocketIdleHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public tk2dSprite up;
    public tk2dSprite down;

    public MeshRenderer rend;

    #region IWidget members
    void OnEnable()
    {
        StartCoroutine(CoAnimation());
    }

    void OnDisable()
    {
        StopCoroutine(CoAnimation());
    }

    public void SetData()
    {
        StartCoroutine(CoAnimation());
        DoDataExchange();
    }
    public void DoDataExchange()
    {
    }
    #endregion

    /// <summary>
    /// Runs once per frame while active, lowering y by 0.01 each frame and resetting it to 0 once
    /// it reaches -1000.
    /// </summary>
    private IEnumerator CoAnimation()
    {
        float y = 0;
        while (true)
        {
            y -= 0.01f;
            yield return new WaitForEndOfFrame();

            if (y <= -1000)
            {
                y = 0;
            }
        }

    }

    public void StartHintAnimation()
    {
        // Completing by ID first ends any sequence left from an earlier call, so two flashes never
        // run on the same sprites at once.
        HOTween.Complete(gameObject.GetInstanceID().ToString());
        up.color = new Color(1, 1, 1, 1);
        down.color = new Color(1, 1, 1, 1);
        // Each cycle dims over 0.3 seconds and brightens over the next 0.3. Three Yoyo loops run
        // that 0.6-second cycle forward, backward and forward again.
        Sequence seq = new Sequence((new SequenceParms().Id(gameObject.GetInstanceID().ToString())).Loops(3, LoopType.Yoyo));
        seq.Insert(0, HOTween.To(up, 0.3f, (new TweenParms().Prop("color", new Color(0.5f, 0.5f, 0.5f, 1)))));
        seq.Insert(0.3f, HOTween.To(up, 0.3f, (new TweenParms().Prop("color", new Color(1, 1, 1, 1)))));
        seq.Insert(0, HOTween.To(down, 0.3f, (new TweenParms().Prop("color", new Color(0.5f, 0.5f, 0.5f, 1)))));
        seq.Insert(0.3f, HOTween.To(down, 0.3f, (new TweenParms().Prop("color", new Color(1, 1, 1, 1)))));
        seq.Play();
    }

    public void StopHintAnimation()
    {
        // Ends the sequence at its final state, then forces both sprites back to white.
        HOTween.Complete(gameObject.GetInstanceID().ToString());
        up.color = new Color(1, 1, 1, 1);
        down.color = new Color(1, 1, 1, 1);
    }
}
