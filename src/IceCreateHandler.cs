using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Lives as long as the animator's current clip, then destroys itself.
/// </summary>
public class IceCreateHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public Animator particle;

    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion

    //--------------------------------------------------------------
    public void Play()
    {
        StartCoroutine(StartAnimation());
    }

    //--------------------------------------------------------------
    private IEnumerator StartAnimation()
    {
        BMSoundHelper.Play("ice");
        // If no clip is playing on layer 0 yet, reading index 0 throws.
        AnimatorClipInfo[] m_CurrentClipInfo = particle.GetCurrentAnimatorClipInfo(0);
        float m_CurrentClipLength = m_CurrentClipInfo[0].clip.length;

        yield return new WaitForSeconds(m_CurrentClipLength);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "IceCreateHandler == null");
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
