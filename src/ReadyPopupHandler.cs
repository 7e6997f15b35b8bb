/*
 * Shows the level number and the held count of each booster, lets the player tick boosters, and on
 * Play spends each ticked booster before closing with the choice. The three slots share one index
 * across boosterIds, boosterItems, useBoosters and the count and check widgets, so these must stay
 * in the same order. Ticks reset on each enter.
 */
using UnityEngine;
using TMPro;
using PriveLio;

/// <summary>
/// Level start popup. The param is { LevelData, bool isRetry }; the result is { bool play,
/// bool[3] boosters } with the slots rocket, bomb, crystal. Boosters are chosen among those held
/// and spent on Play; an empty slot opens the booster store.
/// </summary>
public class ReadyPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private GameObject curtain = null;

	public TextMeshPro levelText = null;
	public TextMeshPro colrowCount = null;
	public TextMeshPro bombCount = null;
	public TextMeshPro popCount = null;
	public GameObject colrowCheck = null;
	public GameObject bombCheck = null;
	public GameObject popCheck = null;

	static readonly string[] boosterIds = { "booster_colrow", "booster_bomb", "booster_pop" };
	static readonly UseItem[] boosterItems = { UseItem.BOOSTER_COLROW, UseItem.BOOSTER_BOMB, UseItem.BOOSTER_POP };

	bool[] useBoosters = new bool[3];

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");

		object[] obj = (object[])param;
		Data.LevelData level = (Data.LevelData)obj[0];
		bool isRetry = (bool)obj[1];

		// The stage is zero-based: stage 0 shows as Level 1.
		levelText.text = string.Format(isRetry ? "Retry Level {0}" : "Level {0}", level.stage + 1);
		useBoosters = new bool[3];
		SetBoosters();
	}

	public void OnLeavePopup()
	{
	}

	public void OnWillLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void SetBoosters()
	{
		colrowCount.text = Wallet.GetItemCount(boosterIds[0]).ToString();
		bombCount.text = Wallet.GetItemCount(boosterIds[1]).ToString();
		popCount.text = Wallet.GetItemCount(boosterIds[2]).ToString();
		colrowCheck.SetActive(useBoosters[0]);
		bombCheck.SetActive(useBoosters[1]);
		popCheck.SetActive(useBoosters[2]);
	}

	void ToggleBooster(int index)
	{
		BMSoundHelper.Play("button_click");

		// Only a held booster can be ticked. With none held, the store opens for that booster, and
		// the counts and ticks are redrawn when it closes, with the ticks unchanged.
		if (Wallet.GetItemCount(boosterIds[index]) > 0)
		{
			useBoosters[index] = !useBoosters[index];
			SetBoosters();
		}
		else
		{
			Scene.ShowPopup("ItemStorePopup", boosterItems[index], (close) =>
			{
				SetBoosters();
			});
		}
	}

	void OnClickBoosterColrow()
	{
		ToggleBooster(0);
	}

	void OnClickBoosterBomb()
	{
		ToggleBooster(1);
	}

	void OnClickBoosterPop()
	{
		ToggleBooster(2);
	}

	void OnClickPlay()
	{
		BMSoundHelper.Play("playbtn");

		for (int i = 0; i < useBoosters.Length; i++)
		{
			if (useBoosters[i])
			{
				// Each ticked slot spends one booster, and the returned array is the same
				// useBoosters the player ticked.
				Wallet.Use(boosterIds[i], 1);
				EconomyLog.SendEconomyLog(LOG_FROM.READY, LOG_TYPE.CONSUMPTION, boosterIds[i], 1);
			}
		}

		Scene.ClosePopup("ReadyPopup", new object[] { true, useBoosters });
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");
		// Close and escape return false with no boosters, and nothing is spent.
		Scene.ClosePopup("ReadyPopup", new object[] { false, new bool[3] });
	}

	void OnEscape()
	{
		Scene.ClosePopup("ReadyPopup", new object[] { false, new bool[3] });
	}
}
