/*
 * Asks whether the player enjoys the game and reports the answer as the close result: LOVE,
 * NOTREALLY, or CLOSE for both the close button and escape.
 */
using UnityEngine;

public class HavingFunPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    tk2dCamera cam;
    [SerializeField]
    GameObject curtain;

    public HavingFunPopupHandler() : base()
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

    void OnClickNotReally()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("HavingFunPopup", RateType.NOTREALLY);
    }

    void OnClickLove()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("HavingFunPopup", RateType.LOVE);
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("HavingFunPopup",RateType.CLOSE);
    }

    /// <summary>
    /// Escape gives the same CLOSE result as the close button, without the click sound.
    /// </summary>
    void OnEscape()
    {
        Scene.ClosePopup("HavingFunPopup", RateType.CLOSE);
    }
}
