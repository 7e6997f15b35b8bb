/*
 * Asks for feedback. Sending marks the review as done in saved tutorial data before closing, while
 * close and escape leave that data unchanged.
 */
using UnityEngine;
using Data;

public class FeedbackPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    tk2dCamera cam;
    [SerializeField]
    GameObject curtain;

    public FeedbackPopupHandler() : base()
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

    void OnClickSend()
    {
        BMSoundHelper.Play("button_click");

        // The flag is set and saved before SendFeedback runs, so it is stored whatever that call
        // does.
        DataContainer<Data.Root>.Data.tutorialdata.record.isReviewed = true;
        DataContainer<Data.Root>.Data.tutorialdata.SaveContext();
        BMCommon.Share.SendFeedback();
        Scene.ClosePopup("FeedbackPopup");
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("FeedbackPopup");
    }

    void OnEscape()
    {
        Scene.ClosePopup("FeedbackPopup");
    }
}
