/*
 * A lock-message popup with no data of its own: it plays the popup sound on entry and the popdown
 * sound as leaving begins. The close button and escape both close it by name.
 */
using UnityEngine;
using Data;

public class DailyPuzzleLockPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    tk2dCamera cam;
    [SerializeField]
    GameObject curtain;

    public DailyPuzzleLockPopupHandler() : base()
    {
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("popup");
    }

    public void OnLeavePopup()
    {
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("popdown");
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("DailyPuzzleLockPopup");
    }

    /// <summary>
    /// Closes the same popup as the close button, but without the click sound.
    /// </summary>
    void OnEscape()
    {
        Scene.ClosePopup("DailyPuzzleLockPopup");
    }
}
