/*
 * Keeps running totals of how many of each wallet item were gained and used, stored in PlayerPrefs
 * keys named from the item id, and reports them to analytics. On Start it seeds missing keys for
 * every inventory item (gain starts at the current count, use at zero), logs items seen for the
 * first time, and then subscribes to wallet changes. Each change to a consumable item adds to the
 * gain or use total and sends the current count, both totals, and the player's next level.
 */
using System;
using UnityEngine;
using Data;




public class LogItemState : SingletonMonoBehaviour<LogItemState>
{

    // Use this for initialization
    void Start()
    {
        SetItemState();
        // Subscribes only after seeding, so the keys the handler asserts on already exist for
        // inventory items.
        PriveLio.Wallet.itemChangedCallback += new Action<PriveLio.InventoryItem, int>(OnChangedItem);
    }

    private void SetItemState()
    {

        var items = PriveLio.Wallet.inventory;
        for (int i = 0; i < items.Count; i++)
        {
            bool isFirst = false;
            string gainKey = string.Format("Wallet_{0}_Gain", items[i].id);
            if (!PlayerPrefs.HasKey(gainKey))
            {
                // Seeding gain with the current count means, for example, 3 hearts on first run
                // log as gain 3, use 0.
                PlayerPrefs.SetInt(gainKey, PriveLio.Wallet.GetItemCount(items[i].id));
                isFirst = true;
            }

            string useKey = string.Format("Wallet_{0}_Use", items[i].id);
            if (!PlayerPrefs.HasKey(useKey))
            {
                PlayerPrefs.SetInt(useKey, 0);
                isFirst = true;
            }

            if (isFirst)
            {
                SendLog(items[i].id,
                    PriveLio.Wallet.GetItemCount(items[i].id),
                        PlayerPrefs.GetInt(gainKey, 0),
                        PlayerPrefs.GetInt(useKey, 0));
            }
        }

        PlayerPrefs.Save();
    }

    void OnChangedItem(PriveLio.InventoryItem item, int count)
    {
        //불필료하게만 찍히는 로그를 방지하기위해
        if (!item.consumable) {
            return;
        }

      
        string gainKey = string.Format("Wallet_{0}_Gain", item.id);
        string useKey = string.Format("Wallet_{0}_Use", item.id);

        PriveLio.Diagnostics.Debugger.Assert(PlayerPrefs.HasKey(gainKey), string.Format("{0} key null", gainKey));
        PriveLio.Diagnostics.Debugger.Assert(PlayerPrefs.HasKey(useKey), string.Format("{0} key null", useKey));

        if (count > 0)      //획득
        {
            int compareCount = PlayerPrefs.GetInt(gainKey) + count;
            PlayerPrefs.SetInt(gainKey, compareCount);

        }
        else                //사용
        {
            // Uses arrive as a negative count, so -2 adds 2 to the use total.
            int compareCount = PlayerPrefs.GetInt(useKey) + Mathf.Abs(count);
            PlayerPrefs.SetInt(useKey, compareCount);
        }

        PlayerPrefs.Save();

        SendLog(item.id,
            PriveLio.Wallet.GetItemCount(item.id),
            PlayerPrefs.GetInt(gainKey, 0),
            PlayerPrefs.GetInt(useKey, 0));
    }

    void SendLog(string id, int currentCount, int gainCount, int useCount)
    {
        // Level reported is the last level plus one.
        DWATTHelper.logEvent("ItemState", id, currentCount, gainCount, useCount, DataContainer<Root>.Data.LastLevel() + 1);
    }
}
