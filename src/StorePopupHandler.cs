/*
 * Runs the store popup. DoDataExchange sets the ad-removal and free-coin rows from wallet and
 * reward-ad state, fills the price labels from the shop catalogue and sets the scroll length. Each
 * click handler plays a click sound, then starts a purchase, a restore or a rewarded video.
 * Scene.Lock is held from the start of each store call until its callback calls Scene.Unlock.
 * After a purchase the callback checks the wallet against the count taken just before the
 * purchase. Coin grants play an animation that starts to the left of the pressed button.
 */
using UnityEngine;
using Game;
using TMPro;
using PriveLio;
using PriveLio.Data;
using PriveLio.Diagnostics;
using PriveLio.Component;

public class StorePopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField] tk2dCamera cam;
	[SerializeField] GameObject curtain;

	public tk2dUIScrollableArea pageArea;

	public GameObject[] restoreObjs;
	public GameObject freeCoin;
	public GameObject coinsRoot;
	public GameObject removeads;
	public GameObject removeadsdisable;

	public TextMeshPro coin150;
	public TextMeshPro coin500;
	public TextMeshPro coin1100;
	public TextMeshPro coin2200;
	public TextMeshPro coin4000;
	public TextMeshPro coin8000;
	public TextMeshPro adfree;
	public TextMeshPro adfreeDisable;

	public tk2dUIMask mask1;
	public tk2dUIMask mask2;

	/// <summary>
	/// Wallet count of the reward item, read just before a purchase starts. BuyCoin and
	/// OnClickRemoveads both write it, and their callbacks compare the new count against it.
	/// </summary>
	int itemCount;
	public BezierSpline spline;
	public CoinInfo coinInfo;

	public void DoDataExchange ()
	{

		// Owning at least one "adfree" item means ads are already removed, so the buy row is
		// swapped for its disabled twin.
		if (Wallet.GetItemCount("adfree") > 0) {
			removeads.SetActive(false);
			removeadsdisable.SetActive(true);
			foreach(GameObject go in restoreObjs) {
				go.SetActive(false);
			}
		}
		else {
			foreach(GameObject go in restoreObjs) {
				go.SetActive(false);
			}
			removeadsdisable.SetActive(false);
		}

		SetPrice();


		// When a reward ad is available for this popup, the free-coin row appears and the coin
		// list moves down 2.2 units. The content length grows by the same amount (12.5 to 14.7),
		// so scrolling still reaches the last coin row.
		if(RewardAd.IsAdInterstitialReward("StorePopup")){
			freeCoin.SetActive(true);
			coinsRoot.transform.localPosition = new Vector3(0,-2.2f,0);
			pageArea.ContentLength = 14.7f;
		}
		else{
			freeCoin.SetActive(false);
			coinsRoot.transform.localPosition = new Vector3(0,0,0);
			pageArea.ContentLength = 12.5f;
		}
	}


	public void OnEnterPopup (object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup", false);
	}

	public void OnLeavePopup ()
	{
	}

	public void OnWillLeavePopup ()
	{
		BMSoundHelper.Play("popdown", false);
	}

	/// <summary>
	/// Each label is the catalogue price after a "US$ " prefix, so a price of 0.99 reads "US$
	/// 0.99". Both ad-free labels show the same item's price.
	/// </summary>
	void SetPrice()
	{
		coin150.text = string.Format("US$ {0}",Context.UncleBill.GetShopItemByID("gemcoin150").price);
		coin500.text = string.Format("US$ {0}",Context.UncleBill.GetShopItemByID("gemcoin500").price);
		coin1100.text = string.Format("US$ {0}",Context.UncleBill.GetShopItemByID("gemcoin1100").price);
		coin2200.text = string.Format("US$ {0}",Context.UncleBill.GetShopItemByID("gemcoin2200").price);
		coin4000.text = string.Format("US$ {0}",Context.UncleBill.GetShopItemByID("gemcoin4000").price);
		coin8000.text = string.Format("US$ {0}",Context.UncleBill.GetShopItemByID("gemcoin8000").price);
		adfree.text = string.Format("US$ {0}",Context.UncleBill.GetShopItemByID("adfree").price);
		adfreeDisable.text = string.Format("US$ {0}",Context.UncleBill.GetShopItemByID("adfree").price);
	}

	string GetRevisionText(string text, TextMeshPro textFont)
	{
		GlyphInfo gf;
		string returnValue = string.Empty;
		for(int i=0;i<text.Length;i++){
			if(textFont.font.characterDictionary.TryGetValue(text[i], out gf)) {
				returnValue += text[i];
			}
		}
		return returnValue;
	}

	void OnClickRestore()
	{
		mask1.Build();
		mask2.Build();
		BMSoundHelper.Play("button_click");
		Scene.Lock(true,string.Empty);
		// The success flag is ignored; the lock is released either way.
		StoreService.ProcessRestoreAllPurchases((success)=>{
			Scene.Unlock();
		});
	}

	void OnClickRemoveads()
	{
		BMSoundHelper.Play("button_click");
		// Returns early when ad-free is already owned, so no second purchase is started.
		if(Wallet.GetItemCount("adfree")>0)
			return;
		var item = Context.UncleBill.GetShopItemByID("adfree");
		itemCount = Wallet.GetItemCount(item.rewards[0].itemId);
		Scene.Lock(true,string.Empty);
		StoreService.ProcessBuyItem(item, (succese)=>{
			Scene.Unlock();
			if(succese){
				removeads.SetActive(false);
				removeadsdisable.SetActive(true);
				int value =	Wallet.GetItemCount(item.rewards[0].itemId);
				// The wallet must have grown by exactly the first reward's count since itemCount
				// was read.
				Debugger.Assert(value == itemCount+item.rewards[0].count, string.Format("{0} purchase error", name));
			}

		});
	}

	void OnClickFreeCoin(tk2dUIItem btn)
	{
		BMSoundHelper.Play("button_click");
		// On a completed video, 25 coins are granted and saved at once. The animation starts 6.26
		// units left of the button. DoDataExchange then reruns so the free-coin row and the scroll
		// length match the new ad state.
		RewardAd.ShowVideoAds("StorePopup", (isSuccess) => {
			if(isSuccess){
				Wallet.Gain("gemcoin", 25);
				Wallet.Save();

				coinInfo.StartCoinGap(25);
				coinInfo.CoinAnimation(btn.transform.position + (Vector3.left * 6.26f), 5, 2, 25, ()=>{
				});
				DoDataExchange();
			}
		});
	}

	void OnClickCoin150(tk2dUIItem btn)
	{
		BMSoundHelper.Play("button_click");
		BuyCoin("gemcoin150", btn);
	}

	void OnClickCoin500(tk2dUIItem btn)
	{
		BMSoundHelper.Play("button_click");
		BuyCoin("gemcoin500", btn);
	}

	void OnClickCoin1100(tk2dUIItem btn)
	{
		BMSoundHelper.Play("button_click");
		BuyCoin("gemcoin1100", btn);
	}

	void OnClickCoin2200(tk2dUIItem btn)
	{
		BMSoundHelper.Play("button_click");
		BuyCoin("gemcoin2200", btn);
	}

	void OnClickCoin4000(tk2dUIItem btn)
	{
		BMSoundHelper.Play("button_click");
		BuyCoin("gemcoin4000", btn);
	}

	void OnClickCoin8000(tk2dUIItem btn)
	{
		BMSoundHelper.Play("button_click");
		BuyCoin("gemcoin8000", btn);
	}

	/// <summary>
	/// The pre-purchase count is read first. For example, with 100 coins and a reward count of 500,
	/// the callback expects 600.
	/// </summary>
	void BuyCoin(string name, tk2dUIItem btn)
	{
		var item = Context.UncleBill.GetShopItemByID(name);
		itemCount = Wallet.GetItemCount(item.rewards[0].itemId);

		// Captured by the callback, so the analytics event fires at most once even if the store
		// calls back more than once. The level sent is LastLevel()+1.
		bool isCallBack = false;
		Scene.Lock(true,string.Empty);
		StoreService.ProcessBuyItem(item, (success)=>{
			if(success){
				if(!isCallBack){
					DWATTHelper.logEvent("Buy_Coin", new object[]{name, DataContainer<Data.Root>.Data.LastLevel()+1});
					isCallBack = true;
				}

				int value =	Wallet.GetItemCount(item.rewards[0].itemId);
				Debugger.Assert(value == itemCount+item.rewards[0].count, string.Format("{0} purchase error", name));
				coinInfo.StartCoinGap(item.rewards[0].count);
				coinInfo.CoinAnimation(btn.transform.position + (Vector3.left * 6.26f), 5, 2, item.rewards[0].count, ()=>{
				});
			}
			// Runs on failure as well as success, so the lock never outlives the store callback.
			Scene.Unlock();
		});
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup ("StorePopup");
	}

	/// <summary>
	/// Same close as OnClickClose, without the click sound.
	/// </summary>
	void OnEscape()
	{
		Scene.ClosePopup ("StorePopup");
	}
}
