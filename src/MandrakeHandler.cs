/*
 * Switches an Animator between two forms keyed by a life value: 1 uses the leaf clips and 0 uses
 * the chr clips. SetData with isFirst records the starting life and jumps straight to an idle
 * clip, with no sound. Later calls to SetData or Play compare the new value with the stored one;
 * only a change to 1 or to 0 plays a grow clip and a sound, updates life, and waits out the clip's
 * length.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class MandrakeHandler : MonoBehaviour, IWidget, IHandlerBase 
{
    public Animator particle;
    /// <summary>
    /// The life value the animation currently shows. It changes only on the isFirst path of SetData
    /// and inside the coroutine when a transition starts.
    /// </summary>
    private int life;

    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void SetData(int _life, bool isFirst= false)
    {
        if(isFirst)
        {
            life = _life;
        }

        StartCoroutine(StartAnimation(_life, isFirst));
        this.DoDataExchange();
    }
    //=============================================================
    public void DoDataExchange()
    {
    }
    //=============================================================
    public void Play(int _life, bool isFirst = false)
    {
        StartCoroutine(StartAnimation(_life, isFirst));
    }
    //=============================================================
    IEnumerator StartAnimation(int _life, bool isFirst = false)
    {
        Debugger.Assert(this != null, "MandrakeHandler == null");
        if (isFirst)
        {
            // On the first call, 1 selects "leafIdle" and any other value selects "chrIdle"; the
            // animator is enabled after the clip is chosen.
            if (_life == 1)
            {
                particle.Play("leafIdle"); 
            }
            else
            {
                particle.Play("chrIdle"); 
            }
            particle.enabled = true;
            yield break;
        }

        // With stored 0 and new 1, "growLeaf" and "mandrake_out" play. With stored 1 and new 1, or
        // with a new value of 2, nothing happens.
        if (life != _life && _life == 1)
        {
            BMSoundHelper.Play("mandrake_out", isLoop: false, 1f);

            particle.Play("growLeaf");

            // life changes before the waits so a call arriving mid-animation sees the new state.
            life = _life;
            // The new state starts on the next animator update, so its clip is read a frame later.
            yield return null;
            // Reads the clip now on layer 0 and uses its length as the wait, so the coroutine ends
            // when the grow clip finishes.
            AnimatorClipInfo[] m_CurrentClipInfo = this.particle.GetCurrentAnimatorClipInfo(0);
            float m_CurrentClipLength = m_CurrentClipInfo [0].clip.length;
            yield return new WaitForSeconds(m_CurrentClipLength);
        }
        else if (life != _life && _life == 0)
        {
            BMSoundHelper.Play("mandrake_in", isLoop: false, 1f);

            particle.Play("growChr");

            life = _life;
            yield return null;
            AnimatorClipInfo[] m_CurrentClipInfo = this.particle.GetCurrentAnimatorClipInfo(0);
            float m_CurrentClipLength = m_CurrentClipInfo [0].clip.length;
            yield return new WaitForSeconds(m_CurrentClipLength);
        }
    }
}
