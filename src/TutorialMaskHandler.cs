/*
 * Keeps the tutorial popup passed to SetData and forwards a touch to its OnClickTouch, passing
 * itself; SetData must run first.
 */
using Holoville.HOTween;
using UnityEngine;

public class TutorialMaskHandler : MonoBehaviour, IWidget, IHandlerBase
{
    TutorialPopupHandler parent;

    public TutorialMaskHandler()
    {
    }

    public void SetData(TutorialPopupHandler _parent)
    {
        parent = _parent;
        DoDataExchange();
    }

    public void DoDataExchange()
    {
    }

    void Touch()
    {
        parent.OnClickTouch(this);
    }
}
