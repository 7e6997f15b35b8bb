/*
 * Drives the heart store popup. On entry it shows the live heart count and timer, subscribes to
 * the heart system's time-change event, picks which of the video-ad and buy buttons to show, and
 * resizes the background and moves the buttons to fit. The subscription made in OnEnterPopup is
 * removed in OnLeavePopup, so the two must pair up or the handler keeps getting updates. The
 * button handlers spend gem coins to refill hearts, grant one heart after a successful rewarded
 * video, or buy the two-hour infinite heart item while the scene is locked.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using PriveLio;

public class HeartStorePopupHandler : MonoBehaviour, IPopupWnd
{
	/**
	*	@brief	카메라
	*/
	[SerializeField]
	private Camera cam = null;

	[SerializeField]
	private GameObject curtain = null;
	public GameObject btnVideoAds = null;
	public GameObject btnBuy = null;
	public GameObject infinityBg = null;
	public TextMeshPro heartCount = null;
	public TextMeshPro heartTime = null;
	public tk2dSlicedSprite bg = null;
	public TextMeshPro infinity2h = null;

	/// <summary>
	/// Slots for the visible buttons, filled top to bottom in the order the buttons were added to
	/// btns.
	/// </summary>
	Vector3[] btnPositions = new Vector3[]
	{
		new Vector3(0, -2.13f, -1),
		new Vector3(0, -4.17f, -1)
	};
	/// <summary>
	/// bgDimensions, bgPositions and infinityPositions are indexed by the number of visible
	/// buttons, 0 to 2, so each array needs three entries.
	/// </summary>
	float[] bgDimensions = new float[]
	{
		450,
		500,
		620
	};

	Vector3[] bgPositions = new Vector3[]
	{
		new Vector3(0, 5.3f, 0),
		new Vector3(0, 5.8f, 0),
		new Vector3(0, 6.7f, 0)
	};

	Vector3[] infinityPositions = new Vector3[]
	{
		new Vector3(0, -4.26f, 0),
		new Vector3(0, -5.12f, 0),
		new Vector3(0, -7.22f, 0)
	};

	/// <summary>
	/// Buttons shown for this opening of the popup; rebuilt on every entry, and its count drives
	/// the layout.
	/// </summary>
	List<GameObject> btns = new List<GameObject>();

	public void	DoDataExchange()
	{
	}

	public void	OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");

		// The texts are filled before subscribing, so the labels are correct before the first
		// change event arrives.
		OnChangeTime();
		HeartSystem.onChangeTime += OnChangeTime;

		btns.Clear();

		// With infinite hearts neither the ad nor the buy button is offered, which leaves btns
		// empty.
		if (HeartSystem.IsInfinityHeart())
		{
			btnVideoAds.SetActive(false);
			btnBuy.SetActive(false);
		}
		else
		{
			if (RewardAd.IsAdInterstitialReward("HeartStorePopup"))
			{
				btns.Add(btnVideoAds);

				btnVideoAds.SetActive(true);
			}
			else
			{
				btnVideoAds.SetActive(false);
			}

			// The buy button appears only when the heart count is zero or less.
			if (Wallet.GetItemCount("heart") > 0)
			{
				btnBuy.SetActive(false);
			}
			else
			{
				btns.Add(btnBuy);

				btnBuy.SetActive(true);
			}
		}

		// Example: with an ad available and no hearts, btns.Count is 2. That selects height 620,
		// background y 6.7 and infinity panel y -7.22, and places the video button at y -2.13 and
		// the buy button at y -4.17.
		bg.dimensions = new Vector2(bg.dimensions.x, bgDimensions[btns.Count]);
		bg.transform.localPosition = bgPositions[btns.Count];

		infinityBg.transform.localPosition = infinityPositions[btns.Count];

		for (int i = 0; i < btns.Count; i++)
		{
			btns[i].transform.localPosition = btnPositions[i];
		}

		SetPrice();
	}

	public void	OnLeavePopup()
	{
		HeartSystem.onChangeTime -= OnChangeTime;
	}

	public void OnWillLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void SetPrice()
	{
		infinity2h.text = string.Format("US$ {0}", Context.UncleBill.GetShopItemByID("heart2h").price);
	}

	void OnChangeTime()
	{
		heartCount.text = HeartSystem.GetHeartCount();
		heartTime.text = HeartSystem.GetHeartTime();
	}

	void OnClickItem()
	{
		BMSoundHelper.Play("button_click");

		// A refill costs a flat 100 gem coins; with fewer coins the general store opens and this
		// popup stays.
		if (Wallet.GetItemCount("gemcoin") < 100)
		{
			Scene.ShowPopup("StorePopup", null, (close) =>
			{
			});

			return;
		}

		Scene.ClosePopup("HeartStorePopup");

		// Tops hearts up to 5; for example, 2 hearts gives 3 gained. At 5 or more no coins are
		// spent, but the purchase event is still logged.
		int needHeartCount = 5 - Wallet.GetItemCount("heart");

		if (needHeartCount > 0)
		{
			Wallet.Gain("heart", needHeartCount);

			Wallet.Use("gemcoin", 100);
            EconomyLog.SendEconomyLog(LOG_FROM.BUY_HEART, LOG_TYPE.CONSUMPTION, "coin", 100);
        }

        DWATTHelper.logEvent( "Buy_Item",  "heart", DataContainer<Data.Root>.Data.LastLevel()+1 );
    }

	void OnClickVideoAds()
	{
		BMSoundHelper.Play("button_click");

		// The reward is applied only on success; a failed or skipped ad leaves the popup open.
		RewardAd.ShowVideoAds("HeartStorePopup", (isSuccess) =>
		{
			if (isSuccess)
			{
				Wallet.Gain("gemcoin", 20);
				Wallet.Use("gemcoin", 20);

				Wallet.Gain("heart", 1);
				Wallet.Save();

				Scene.ClosePopup("HeartStorePopup");
			}
		});
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("HeartStorePopup");
	}

	void OnClickStore()
	{
		BMSoundHelper.Play("button_click");

		Scene.ShowPopup("StorePopup", null);
	}

	void OnClickInfinity2h()
	{
		BMSoundHelper.Play("button_click");

		var item = Context.UncleBill.GetShopItemByID("heart2h");
		bool isCallBack = false;

		// The scene stays locked until the purchase callback runs, whether or not the purchase
		// succeeded.
		Scene.Lock(true);

		StoreService.ProcessBuyItem(item, (success) =>
		{
			if (success && !isCallBack)
			{
				DWATTHelper.logEvent("Buy_Heart", item.id, DataContainer<Data.Root>.Data.LastLevel()+1);
			}

			Scene.Unlock();
		});
	}

	void OnEscape()
	{
		Scene.ClosePopup("HeartStorePopup");
	}
}
