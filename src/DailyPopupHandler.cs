using UnityEngine;
using TMPro;
using PriveLio;

/// <summary>
/// Daily reward of the 7-day cycle kept by GemDaily: day i of the cycle gives rewards[i]. The days
/// claimed so far are checked; Get claims today's reward once and closes.
/// </summary>
public class DailyPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private GameObject curtain = null;

	/// <summary>
	/// One label and one check mark per day, index 0 to 6.
	/// </summary>
	public TextMeshPro[] dayTexts = null;
	public GameObject[] dayChecks = null;

	static readonly string[] rewardIds = { "gemcoin", "booster_colrow", "gemcoin", "booster_bomb", "gemcoin", "booster_pop", "gemcoin" };
	static readonly int[] rewardCounts = { 20, 1, 40, 1, 60, 1, 100 };
	static readonly string[] rewardNames = { "Coins", "Rocket", "Coins", "Bomb", "Coins", "Crystal", "Coins" };

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");

		int today = GemDaily.GetDailyDate();
		int claimed = DataContainer<Data.Root>.Data.gamedata.record.dailySystem.Count;
		for (int i = 0; i < dayTexts.Length && i < rewardIds.Length; i++)
		{
			dayTexts[i].text = string.Format(i == today ? "Today\n{1} {2}" : "Day {0}\n{1} {2}", i + 1, rewardCounts[i], rewardNames[i]);
			dayChecks[i].SetActive(i < claimed);
		}
	}

	public void OnLeavePopup()
	{
	}

	public void OnWillLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnClickGet()
	{
		BMSoundHelper.Play("button_click");

		// IsVaildDaily is true only while today is unclaimed (it restarts a broken cycle first).
		if (GemDaily.IsVaildDaily())
		{
			int day = GemDaily.GetDailyDate();
			Wallet.Gain(rewardIds[day], rewardCounts[day]);
			Wallet.Save();
			GemDaily.GainDaily(rewardIds[day], rewardCounts[day]);
			EconomyLog.SendEconomyLog(LOG_FROM.DAILY_REWARD, LOG_TYPE.SUPPLY, rewardIds[day], rewardCounts[day]);
		}

		Scene.ClosePopup("DailyPopup");
	}

	void OnEscape()
	{
		Scene.ClosePopup("DailyPopup");
	}
}
