using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Lives exactly as long as the animator's current clip on layer 0, then destroys itself.
/// </summary>
public class CubeDoubleCrashHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public Animator particle;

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
        // No clip plays on layer 0 before the animator's first update, so the clip is read a frame
        // later.
        yield return null;
        AnimatorClipInfo[] m_CurrentClipInfo = particle.GetCurrentAnimatorClipInfo(0);
        float m_CurrentClipLength = m_CurrentClipInfo[0].clip.length;

        BMSoundHelper.Play("super_crystal");

        yield return new WaitForSeconds(m_CurrentClipLength);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "CubeDoubleCrashHandler == null");
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
