/*
 * Keeps no state; SetData only calls an empty DoDataExchange.
 */
using UnityEngine;
using Holoville.HOTween;
using PriveLio.Diagnostics;

public class HoneyHandler : MonoBehaviour, IWidget, IHandlerBase
{

    public void SetData()
    {
        DoDataExchange();
    }
    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion
}
