/*
 * Confirms leaving play: close reports false to the popup system, while resume and escape report
 * true, so the caller can tell the choices apart.
 */
using UnityEngine;

public class PlayExitPopupHandler : MonoBehaviour, IPopupWnd
{
	/**
	*	@brief	카메라
	*/
	[SerializeField]
	private tk2dCamera cam = null;

	[SerializeField]
	private GameObject curtain = null;

	public GameObject message;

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

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("PlayExitPopup", false);
	}

	void OnClickResume()
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("PlayExitPopup", true);
	}

	void OnEscape()
	{
		Scene.ClosePopup("PlayExitPopup", true);
	}
}
