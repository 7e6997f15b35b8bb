using UnityEngine;
using TMPro;

/// <summary>
/// Level clear popup. The param is the coins gained (int); OK closes it.
/// </summary>
public class ClearPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private GameObject curtain = null;

	public TextMeshPro coinCount = null;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");

		coinCount.text = string.Format("+{0}", (int)param);
	}

	public void OnLeavePopup()
	{
	}

	public void OnWillLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnClickOk()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("ClearPopup");
	}

	void OnEscape()
	{
		Scene.ClosePopup("ClearPopup");
	}
}
