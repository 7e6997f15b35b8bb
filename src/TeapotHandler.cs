using System;
using System.Collections;
using PriveLio.Diagnostics;
using UnityEngine;

public class TeapotHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public Animator particle;

    public TeapotHandler()
    {
    }

    public void SetData()
    {
        DoDataExchange();
    }

    public void DoDataExchange()
    {
    }

    public void Play(Action callback)
    {
        StartCoroutine(StartAnimation(callback));
    }

    /// <summary>
    /// Waits for the length of the "play" clip, runs the optional callback, then returns to idle.
    /// </summary>
    IEnumerator StartAnimation(Action callback)
    {
        Debugger.Assert((this) != null, "TeapotHandler == null");
        
        particle.Play("play");
        // The new state starts on the next animator update, so its clip is read a frame later.
        yield return null;
        AnimatorClipInfo[] m_CurrentClipInfo = this.particle.GetCurrentAnimatorClipInfo(0);
        float m_CurrentClipLength = m_CurrentClipInfo[0].clip.length;
        yield return new WaitForSeconds(m_CurrentClipLength);
        callback?.Invoke();
        particle.Play("idle");
    }
}
