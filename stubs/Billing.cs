// Billing.cs: stand-in for the store and billing services: StoreService (purchases and restores), the shop
// catalog (Context.UncleBill.GetShopItemByID), PriveLio.Store.UncleBill (paid-user flag, store page) and
// BMPlatform / StoreType. It ALWAYS answers UNPAID: a purchase or restore logs, calls back false and grants
// nothing; IsRich stays false. Only a test's own call can make a purchase pay, by setting
// StoreService.TestPayment in the test itself (no key, setting or start option sets it).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
    public class ShopReward
    {
        public string itemId;
        public int count;
    }

    public class ShopItem
    {
        public string id;
        public string price;
        public List<ShopReward> rewards;
    }

    public static class StoreService
    {
        /// <summary>
        /// For tests only, and only set by the test itself: when set, a purchase calls it and reports what it
        /// returns (the test grants the reward itself). Unset, every purchase answers unpaid.
        /// </summary>
        public static Func<ShopItem, bool> TestPayment;

        public static void ProcessBuyItem(ShopItem item, Action<bool> callback)
        {
            bool paid = TestPayment != null && TestPayment(item);
            Debug.Log($"StoreService.ProcessBuyItem {item?.id} ({item?.price}): {(paid ? "paid by the test" : "unpaid")}");
            callback?.Invoke(paid);
        }

        public static void ProcessRestoreAllPurchases(Action<bool> callback)
        {
            Debug.Log("StoreService.ProcessRestoreAllPurchases: nothing restored");
            callback?.Invoke(false);
        }
    }
}

namespace PriveLio.Store
{
    public enum StoreType { App, GooglePlay }

    public static class BMPlatform
    {
        public static string appID = "com.example.puzzle";
        public static StoreType storeType = StoreType.GooglePlay;

        /// <summary>True on the first start on this device (BMCommon.Platform.Init works it out).</summary>
        public static bool isFirstRun = true;
    }

    public static class UncleBill
    {
        /// <summary>The paid-user flag. The stand-in never sets it; only a test may.</summary>
        public static bool IsRich;

        /// <summary>Opens the game's store page (review = the rating page), or url when given: logs the page.</summary>
        public static void OpenStore(string url = null, bool review = false)
        {
            Debug.Log($"UncleBill.OpenStore {url ?? $"{BMPlatform.storeType}:{BMPlatform.appID}{(review ? "#review" : "")}"}");
        }
    }
}

/// <summary>The shop catalog: the items the store shows, with their price and reward.</summary>
public class ShopCatalog
{
    readonly Dictionary<string, PriveLio.ShopItem> items = new Dictionary<string, PriveLio.ShopItem>();

    public ShopCatalog()
    {
        Add("gemcoin150", "0.99", "gemcoin", 150);
        Add("gemcoin500", "2.99", "gemcoin", 500);
        Add("gemcoin1100", "5.99", "gemcoin", 1100);
        Add("gemcoin2200", "9.99", "gemcoin", 2200);
        Add("gemcoin4000", "16.99", "gemcoin", 4000);
        Add("gemcoin8000", "29.99", "gemcoin", 8000);
        Add("adfree", "3.99", "adfree", 1);
        Add("heart2h", "1.99", "infinity_heart", 120);
    }

    void Add(string id, string price, string itemId, int count)
    {
        var reward = new PriveLio.ShopReward { itemId = itemId, count = count };
        items[id] = new PriveLio.ShopItem { id = id, price = price, rewards = new List<PriveLio.ShopReward> { reward } };
    }

    /// <summary>The item with that id, or null for an id the shop does not sell.</summary>
    public PriveLio.ShopItem GetShopItemByID(string id) => id != null && items.TryGetValue(id, out var item) ? item : null;
}

public static class Context
{
    public static readonly ShopCatalog UncleBill = new ShopCatalog();
}
