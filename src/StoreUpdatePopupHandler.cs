/*
 * Shows a store-update popup: on entry it plays a sound and sets the description text from the
 * platform's store type, and its update click opens the store, then closes the popup by name.
 */
using UnityEngine;
using PriveLio.Context;
using PriveLio.Store;

using TMPro;

public class StoreUpdatePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    private const string APP_NAME = "Gem Blast";

    public TextMeshPro description;
    public GameObject curtain;

    #region IHandlerBase
    public void DoDataExchange()
    {

    }
    #endregion IHandlerBase

    #region IPopupWnd
    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("popup", false);

        UpdateDescription();
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popdown", false);
    }
    #endregion IPopupWnd

    private void UpdateDescription()
    {
        // Only StoreType.App gets the App Store wording; every other store type falls through to
        // the Google Play text.
        if(BMPlatform.storeType == StoreType.App)
            description.text = string.Format("New version\nis now available!\nUpdate from {0}\n&\nEnjoy {1} more!", "App Store", APP_NAME);
        else
            description.text = string.Format("New version\nis now available!\nUpdate from {0}\n&\nEnjoy {1} more!", "Google Play", APP_NAME);
    }

    private void OnClickUpdateNow(tk2dUIItem item)
    {
        UncleBill.OpenStore();
        // This name is the one the close handler below also passes.
        Scene.ClosePopup("StoreUpdatePopup");
    }

    private void OnCloseUpdatePopup()
    {
        Scene.ClosePopup("StoreUpdatePopup");
    }
}
