/*
 * Sells one in-game item or booster for gem coins. The caller passes a UseItem as the popup
 * parameter, and OnEnterPopup maps it to an icon, texts and the wallet key kept in storeItemName,
 * then shows its price from itemPrices. OnClickItem uses the remembered item and key, so it relies
 * on OnEnterPopup having run first. A purchase grants three units and deducts the listed price. It
 * is refused, and the popup closes, when the player already holds three or more.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using PriveLio;

public class ItemStorePopupHandler : MonoBehaviour, IPopupWnd
{
	/**
	*	@brief	카메라
	*/
	[SerializeField]
	private Camera cam = null;

	[SerializeField]
	private GameObject curtain = null;
	public TextMeshPro title = null;
	public TextMeshPro name = null;
	public TextMeshPro desc = null;
	public TextMeshPro price = null;
	public tk2dSprite icon = null;

	/// <summary>
	/// Gem coin price per item, shared statically; every UseItem passed in must have an entry, or
	/// the price lookups throw KeyNotFoundException.
	/// </summary>
	public	static Dictionary<UseItem, int>	itemPrices = new Dictionary<UseItem, int>()
	{
		{ UseItem.DRILL, 200 },
		{ UseItem.BRUSH, 300 },
		{ UseItem.COL, 400 },
		{ UseItem.ROW, 400 },
		{ UseItem.POP, 300 },
		{ UseItem.BOOSTER_COLROW, 100 },
		{ UseItem.BOOSTER_BOMB, 150 },
		{ UseItem.BOOSTER_POP, 200 },
	};

	/// <summary>
	/// Set on every entry from the popup parameter.
	/// </summary>
	UseItem item;
	/// <summary>
	/// Wallet key of the item on sale; it keeps its previous value if the parameter matches none of
	/// the branches below.
	/// </summary>
	string storeItemName = "item_drill";

	public void	DoDataExchange()
	{
	}

	public void	OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");

		// Unboxing cast: a null or non-UseItem parameter throws here.
		item = (UseItem)param;

		if (item == UseItem.DRILL)
		{
			icon.spriteName = "hammer";
			storeItemName = "item_drill";
			title.text = "Item Store";
			name.text = "Hammer";
			desc.text = "Clear any Gem or Item!";
		}
		else if (item == UseItem.COL)
		{
			title.text = "Item Store";
			icon.spriteName = "firerocket_col";
			icon.spriteName = "magicarrow_col";
			storeItemName = "item_col";
			name.text = "Magic Arrow column";
			desc.text = "Clear every Gems in a column!";
		}
		else if (item == UseItem.ROW)
		{
			title.text = "Item Store";
			name.text = "Magic Arrow row";
			icon.spriteName = "firerocket_row";
			icon.spriteName = "magicarrow_row";
			storeItemName = "item_row";
			desc.text = "Clear every Gems in a row!";
		}
		else if (item == UseItem.POP)
		{
			title.text = "Item Store";
			name.text = "Magic Compass";
			icon.spriteName = "compas";
			storeItemName = "item_pop";
			desc.text = "Clear all Gems of the same color!";
		}
		else if (item == UseItem.BRUSH)
		{
			title.text = "Item Store";
			name.text = "Magic Brush";
			icon.spriteName = "brush";
			storeItemName = "item_brush";
			desc.text = "Shuffling all Gems on the board!";
		}
		else if (item == UseItem.BOOSTER_COLROW)
		{
			title.text = "Booster Store";
			name.text = "Rocket";
			icon.spriteName = "fire_rocket";
			storeItemName = "booster_colrow";
			desc.text = "Start level with Rocket";
		}		
		else if (item == UseItem.BOOSTER_BOMB)
		{
			title.text = "Booster Store";
			name.text = "Bomb";
			desc.text = "Start level with Bomb";
			icon.SetSprite("tntbombB");
			storeItemName = "booster_bomb";
		}		
		else if (item == UseItem.BOOSTER_POP)
		{
			title.text = "Booster Store";
			name.text = "Crystal";
			icon.spriteName = "crystal_cube";
			storeItemName = "booster_pop";
			desc.text = "Start level with Crystal";
		}

		price.text = $"{itemPrices[item]}";
	}

	public void	OnLeavePopup()
	{
	}

	public void OnWillLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnClickItem()
	{
		// Holding three or more blocks the purchase, and the popup just closes.
		if (Wallet.GetItemCount(storeItemName) >= 3)
		{
			Scene.ClosePopup("ItemStorePopup");
			return;
		}

		BMSoundHelper.Play("button_click");

		// Example: a Magic Compass costs 300, so with 250 coins the general store opens and
		// nothing is bought.
		if (Wallet.GetItemCount("gemcoin") < itemPrices[item])
		{
			Scene.ShowPopup("StorePopup", null, (close) =>
			{
			});

			return;
		}
		
		Scene.ClosePopup("ItemStorePopup");
		
		// Each purchase adds three units regardless of current stock, so holding two and buying
		// leaves five.
		Wallet.Gain(storeItemName, 3);
		Wallet.Use("gemcoin", itemPrices[item]);

		EconomyLog.SendEconomyLog(LOG_FROM.BUY_ITEM, LOG_TYPE.CONSUMPTION, "coin", itemPrices[item]);
        DWATTHelper.logEvent( "Buy_Item",  storeItemName, DataContainer<Data.Root>.Data.LastLevel()+1 );
    }

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("ItemStorePopup");
	}

	void OnClickStore()
	{
		BMSoundHelper.Play("button_click");

		Scene.ShowPopup("StorePopup", null);
	}

	void OnEscape()
	{
		Scene.ClosePopup("ItemStorePopup");
	}
}
