using System;
using System.Collections.Generic;
using PriveLio.Diagnostics;

namespace PriveLio
{
    public class InventoryItem
    {
        public string id;
        /// <summary>
        /// False for a kept purchase (adfree), true for items that are spent.
        /// </summary>
        public bool consumable;
    }

    /// <summary>
    /// The player's item counts, kept in a JSON file under Application.persistentDataPath
    /// (loaded on first use, saved on every change). A new player starts with 5 hearts.
    /// </summary>
    public static class Wallet
    {
        const string FileName = "wallet.json";

        static readonly string[] knownIds =
        {
            "gemcoin", "heart", "infinity_heart", "star", "adfree",
            "item_drill", "item_col", "item_row", "item_pop", "item_brush",
            "booster_colrow", "booster_bomb", "booster_pop",
        };

        static Dictionary<string, int> counts;
        static List<InventoryItem> items;

        /// <summary>
        /// Called after each change with the item and the change (+n on Gain, -n on Use).
        /// </summary>
        public static Action<InventoryItem, int> itemChangedCallback;

        public static List<InventoryItem> inventory
        {
            get
            {
                Load();
                return items;
            }
        }

        public static bool IsValid()
        {
            Load();
            return counts != null;
        }

        public static int GetItemCount(string id)
        {
            Load();
            int count;
            return counts.TryGetValue(id, out count) ? count : 0;
        }

        public static void Gain(string id, int n, object from = null)
        {
            Change(id, n);
        }

        /// <summary>
        /// Refused (logged, nothing spent) when fewer than n are held.
        /// </summary>
        public static void Use(string id, int n)
        {
            if (GetItemCount(id) < n)
            {
                Debugger.Assert(false, string.Format("Wallet.Use {0} x{1}: only {2} held", id, n, GetItemCount(id)));
                return;
            }
            Change(id, -n);
        }

        public static void Save()
        {
            Load();
            SaveFile.Save(FileName, counts);
        }

        /// <summary>
        /// Forgets the loaded counts, so the next use reads the file again.
        /// </summary>
        public static void Reload()
        {
            counts = null;
            items = null;
        }

        static void Load()
        {
            if (counts != null)
            {
                return;
            }

            counts = SaveFile.Load<Dictionary<string, int>>(FileName) ?? new Dictionary<string, int> { { "heart", 5 } };
            items = new List<InventoryItem>();
            foreach (string id in knownIds)
            {
                Item(id);
            }
            foreach (string id in counts.Keys)
            {
                Item(id);
            }
        }

        static InventoryItem Item(string id)
        {
            InventoryItem item = items.Find(i => i.id == id);
            if (item == null)
            {
                item = new InventoryItem { id = id, consumable = id != "adfree" };
                items.Add(item);
            }
            return item;
        }

        static void Change(string id, int n)
        {
            Load();
            counts[id] = GetItemCount(id) + n;
            Save();
            if (itemChangedCallback != null)
            {
                itemChangedCallback(Item(id), n);
            }
        }
    }
}
