/*
 * Shows gem-hunt progress as clears out of ten. At ten or more, the open button replaces the timer
 * object. Opening shows the chest popup, and this popup closes when that one does.
 */
using UnityEngine;
using Data;

public class GemHuntPopupHandler : MonoBehaviour, IPopupWnd
{
    public TMPro.TextMeshPro keyCount;
    public GameObject btnOpen;
    public GameObject timeObj;

    public GemHuntPopupHandler() : base()
    {
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        btnOpen.SetActive(DataContainer<Data.Root>.Data.gamedata.record.gemHunt.clearCount >= 10);
        timeObj.SetActive(DataContainer<Data.Root>.Data.gamedata.record.gemHunt.clearCount < 10);
        // The count is not capped, so 12 clears reads "12 / 10".
        keyCount.text = string.Format("{0} / 10",DataContainer<Data.Root>.Data.gamedata.record.gemHunt.clearCount);
    }

    public void OnLeavePopup()
    {
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("popdown");
    }

    void OnClickOpen()
    {
        BMSoundHelper.Play("button_click");
        // The callback ignores the chest popup's result and closes this popup in every case.
        Scene.ShowPopup("StarChestPopup", ChestType.GEMHUNT, (object isOk) => { Scene.ClosePopup("GemHuntPopup"); });
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("GemHuntPopup");
    }

    void OnEscape()
    {
        Scene.ClosePopup("GemHuntPopup");
    }
}
