using UnityEngine;
using TMPro;
using PriveLio;

/// <summary>
/// Chest popup. The param is a ChestType. Open spends the 10 stars of a star chest, or marks the
/// gem-hunt chest of this window as received, and grants the chest's reward: star chest 50 coins
/// and a rocket booster, gem-hunt chest 100 coins and a bomb booster. Closing unopened costs and
/// grants nothing.
/// </summary>
public class StarChestPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private GameObject curtain = null;

	public TextMeshPro rewardText = null;
	public GameObject btnOpen = null;

	ChestType chestType;
	bool isOpened;

	string rewardItem;
	int rewardCoin;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");

		chestType = (ChestType)param;
		isOpened = false;
		btnOpen.SetActive(true);

		rewardCoin = chestType == ChestType.STARCHEST ? 50 : 100;
		rewardItem = chestType == ChestType.STARCHEST ? "booster_colrow" : "booster_bomb";
		rewardText.text = string.Empty;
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
		if (isOpened)
			return;

		if (chestType == ChestType.STARCHEST)
		{
			if (Wallet.GetItemCount("star") < Director.STARCHEST_COUNT)
				return;
			Wallet.Use("star", Director.STARCHEST_COUNT);
			EconomyLog.SendEconomyLog(LOG_FROM.PLAY_STAR_CHEST, LOG_TYPE.CONSUMPTION, "star", Director.STARCHEST_COUNT);
		}
		else
		{
			// One gem-hunt chest per window, once its ten keys are found.
			Data.GemHuntRecord hunt = DataContainer<Data.Root>.Data.gamedata.record.gemHunt;
			if (hunt.isRecive || hunt.clearCount < 10)
				return;
			GemHuntSystem.RewardRecive();
		}

		isOpened = true;
		btnOpen.SetActive(false);

		Wallet.Gain("gemcoin", rewardCoin);
		Wallet.Gain(rewardItem, 1);
		Wallet.Save();
		EconomyLog.SendEconomyLog(LOG_FROM.PLAY_STAR_CHEST, LOG_TYPE.SUPPLY, "gemcoin", rewardCoin);
		EconomyLog.SendEconomyLog(LOG_FROM.PLAY_STAR_CHEST, LOG_TYPE.SUPPLY, rewardItem, 1);

		BMSoundHelper.Play("coin");
		rewardText.text = string.Format("{0} Coins\n+1 {1}", rewardCoin, rewardItem == "booster_colrow" ? "Rocket" : "Bomb");
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("StarChestPopup", isOpened);
	}

	void OnEscape()
	{
		Scene.ClosePopup("StarChestPopup", isOpened);
	}
}
