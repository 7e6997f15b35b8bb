/*
 * Shows the heart count, or an infinity icon when hearts are unlimited, with the refill time, and
 * can hide the heart store while hearts are full. On enable it waits frame by frame for a valid
 * wallet before setting the store visibility; wallet item changes and heart-time ticks then
 * refresh it, until disabling unsubscribes both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using PriveLio;

public class HeartInfo : MonoBehaviour
{
	public GameObject bg;

	public TextMeshPro heartCount;
	public TextMeshPro heartTime;
	public GameObject heartStore;
	public GameObject infinityHeart;
	public bool isHeartStoreActiveChange = false;
	void OnEnable()
	{
		StartCoroutine(CoStart());
		Wallet.itemChangedCallback += OnChangedItem;
		HeartSystem.onChangeTime += OnChangeTime;
	}

	void OnDisable()
	{
		Wallet.itemChangedCallback -= OnChangedItem;
		HeartSystem.onChangeTime -= OnChangeTime;
	}


	IEnumerator CoStart()
	{		
		while(false == Wallet.IsValid())
		{
			yield return new WaitForEndOfFrame();
		}

		SetChangeItem();
	}
	
	void OnChangeTime()
	{
		// Time ticks can arrive before the wallet is ready, so heart data is not read until then.
		if(false == Wallet.IsValid())
			return;

		if(HeartSystem.IsInfinityHeart())
		{
			heartCount.gameObject.SetActive(false);
			infinityHeart.SetActive(true);

		}
		else
		{	
			heartCount.gameObject.SetActive(true);
			infinityHeart.SetActive(false);
			heartCount.text = HeartSystem.GetHeartCount();
		}

		heartTime.text = HeartSystem.GetHeartTime();
	}
	void OnChangedItem(InventoryItem item, int count)
	{
		// Only the heart item triggers a refresh of both the store button and the count display.
		if( item.id.Equals("heart") )
		{
			SetChangeItem();
			OnChangeTime();
		}	
	}

	void SetChangeItem()
	{
		// With the flag off, the store object keeps its current state; otherwise it shows only
		// while hearts are below the maximum.
		if(isHeartStoreActiveChange)
			heartStore.SetActive(!HeartSystem.IsMax());
	}

	void OnClickHeartPlus()
	{
		BMSoundHelper.Play("button_click", false, 1f);
		Scene.ShowPopup("HeartStorePopup", null, null);
	}
}
