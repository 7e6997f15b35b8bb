using UnityEngine;
using TMPro;
using PriveLio;

/// <summary>
/// Out-of-moves offer. The param is { int retryCount, LevelData, PuzzleMission[] }; the result is
/// true when the player pays to go on. The price is 100 coins and rises by 100 for each continue
/// already bought in this attempt. Without enough coins the coin store opens on top.
/// </summary>
public class ContinuePopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private GameObject curtain = null;

	public TextMeshPro price = null;
	public MissionIconHandler[] missionIcons = null;
	public TextMeshPro[] missionCounts = null;

	const int BASE_PRICE = 100;

	int continuePrice = BASE_PRICE;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");

		object[] obj = (object[])param;
		int retryCount = (int)obj[0];
		PuzzleMission[] missions = (PuzzleMission[])obj[2];

		continuePrice = BASE_PRICE * (retryCount + 1);
		price.text = continuePrice.ToString();

		// Only the goals still open are shown, with what is left of each.
		int slot = 0;
		for (int i = 0; i < missions.Length && slot < missionIcons.Length; i++)
		{
			if (missions[i].gameObject.activeSelf && !missions[i].IsSuccess())
			{
				missionIcons[slot].gameObject.SetActive(true);
				missionIcons[slot].SetData(missions[i].missionInfo, missions[i].missionInfo.blockLife);
				missionCounts[slot].text = missions[i].RemainCount.ToString();
				slot++;
			}
		}
		for (; slot < missionIcons.Length; slot++)
		{
			missionIcons[slot].gameObject.SetActive(false);
		}
	}

	public void OnLeavePopup()
	{
	}

	public void OnWillLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnClickContinue()
	{
		BMSoundHelper.Play("button_click");

		if (Wallet.GetItemCount("gemcoin") < continuePrice)
		{
			Scene.ShowPopup("StorePopup", null, (close) =>
			{
			});

			return;
		}

		Wallet.Use("gemcoin", continuePrice);
		EconomyLog.SendEconomyLog(LOG_FROM.CONTINUE, LOG_TYPE.CONSUMPTION, "coin", continuePrice);

		Scene.ClosePopup("ContinuePopup", true);
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("ContinuePopup", false);
	}

	void OnEscape()
	{
		Scene.ClosePopup("ContinuePopup", false);
	}
}
