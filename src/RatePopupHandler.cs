/*
 * Asks the player to rate the app. Rating marks the review as done and saves that before opening
 * the store page, while close and escape just dismiss the popup.
 */
using UnityEngine;

public class RatePopupHandler : MonoBehaviour, IPopupWnd
{
	/**
	*	@brief	카메라
	*/
	[SerializeField]
	private tk2dCamera cam = null;

	[SerializeField]
	private GameObject curtain = null;

	public void	DoDataExchange()
	{
	}

	public void	OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");
	}

	public void	OnLeavePopup()
	{
	}

	public void OnWillLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnClickRate()
	{
		BMSoundHelper.Play("button_click");

		DataContainer<Data.Root>.Data.tutorialdata.record.isReviewed = true;
		DataContainer<Data.Root>.Data.tutorialdata.SaveContext();
		PriveLio.Store.UncleBill.OpenStore(null, true);

		Scene.ClosePopup("RatePopup");
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("RatePopup");
	}

	void OnEscape()
	{
		Scene.ClosePopup("RatePopup");
	}
}
