/*
 * Asks the player to confirm leaving. Only the OK button closes with true; the close button and
 * escape close with false.
 */
using UnityEngine;

public class ExitPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    tk2dCamera cam;
    [SerializeField]
    GameObject curtain;

    public ExitPopupHandler() : base()
    {
    }

    public void DoDataExchange()
    {
    }


    public void OnEnterPopup(object param)
    {
        curtain.SetActive(true);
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
        Scene.ClosePopup("ExitPopup", false);
    }

    void OnClickOk()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("ExitPopup", true);
    }

    /// <summary>
    /// Escape gives the same false result as the close button, without the click sound.
    /// </summary>
    void OnEscape()
    {
        Scene.ClosePopup("ExitPopup", false);
    }
}
