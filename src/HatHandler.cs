/*
 * Plays a hat animator state chosen by life. SetData and Play both start the same coroutine, which
 * picks the state name and ends in the same frame.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HatHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public Animator particle;
    private string[] aniName = { "hat03", "hat02", "hat01" };
    #region IWidget members
    public void SetData(int _life, bool isFirst = false)
    {
        StartCoroutine(StartAnimation(_life, isFirst));
        DoDataExchange();
    }

    public void DoDataExchange()
    {
    }
    #endregion

    //--------------------------------------------------------------
    public void Play( int _life, bool isFirst = false)
    {
        StartCoroutine( StartAnimation( _life, isFirst ) );
    }

    //--------------------------------------------------------------
    private IEnumerator StartAnimation(int _life, bool isFirst = false)
    {
        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "MandrakeHandler == null");

        // life indexes the table in reverse: 0 plays "hat03", 1 plays "hat02" and 2 plays "hat01",
        // so only 0 to 2 are valid.
        particle.Play(aniName[_life]);


        yield break;
    }
}
