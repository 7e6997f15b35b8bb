/*
 * Turns an item purchase or grant into an economy analytics event. SendEconomyLog maps the
 * free-form item name to a LOG_ITEM through GetItem and multiplies that item's unit price from the
 * static table by the quantity. It then prints the result to the Unity console when the cheat flag
 * is on, or sends it through DWATTHelper.logEvent otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using Debug = UnityEngine.Debug;

public static class EconomyLog
{
    /// <summary>
    /// Unit value per item, filled once by the static constructor; STAR and HEART are worth 0.
    /// </summary>
    static Dictionary<LOG_ITEM, float> price;

    static EconomyLog()
    {
        price = new Dictionary<LOG_ITEM, float>();

        price.Add(LOG_ITEM.COIN, 0.01f);
        price.Add(LOG_ITEM.BOOSTER_COLROW, 0.44f);
        price.Add(LOG_ITEM.BOOSTER_BOMB, 0.66f);
        price.Add(LOG_ITEM.BOOSTER_POP, 0.88f);
        price.Add(LOG_ITEM.ITEM_DRILL, 0.88f);
        price.Add(LOG_ITEM.ITEM_ROW, 1.77f);
        price.Add(LOG_ITEM.ITEM_COL, 1.77f);
        price.Add(LOG_ITEM.ITEM_BRUSH, 1.33f);
        price.Add(LOG_ITEM.ITEM_POP, 1.33f);
        price.Add(LOG_ITEM.STAR, 0f);
        price.Add(LOG_ITEM.HEART, 0f);
    }

    public static void SendEconomyLog(LOG_FROM from, LOG_TYPE logType, string item, int quantity)
    {
        // Zero or negative quantities produce no event.
        if (quantity < 1)
            return;

        int logTypeValue = (int)logType;

        LOG_ITEM _item = GetItem(item);
        // Known items give price times quantity, e.g. BOOSTER_BOMB x3 gives 0.66 * 3 = 1.98; names
        // that match nothing give the negated quantity, e.g. 2 gives -2.
        float amount = _item != LOG_ITEM.NONE ? (price[_item] * quantity) : quantity * -1;

        if (Profile.IsEnableCheat)
        {
            Debug.Log("-------------------------------------------------");
            Debug.Log("==== Economy : " + from.ToString() + " / " + item + " / " + logTypeValue + " / " + amount);
            Debug.Log("-------------------------------------------------");
        }
        else
        {
            DWATTHelper.logEvent("Economy", from.ToString(), item, logTypeValue, amount);
        }
    }

    public static LOG_ITEM GetItem(string _value)
    {
        // Matching is a case-insensitive substring search and the first test that hits wins, so a
        // name containing "coin" anywhere is COIN whatever else it contains. A null name throws on
        // ToLower.
        string value = _value.ToLower();

        if (value.Contains("coin")) return LOG_ITEM.COIN;
        if (value.Contains("booster_colrow")) return LOG_ITEM.BOOSTER_COLROW;
        if (value.Contains("booster_pop")) return LOG_ITEM.BOOSTER_POP;
        if (value.Contains("booster_bomb")) return LOG_ITEM.BOOSTER_BOMB;
        if (value.Contains("item_drill")) return LOG_ITEM.ITEM_DRILL;
        if (value.Contains("item_row")) return LOG_ITEM.ITEM_ROW;
        if (value.Contains("item_col")) return LOG_ITEM.ITEM_COL;
        if (value.Contains("item_brush")) return LOG_ITEM.ITEM_BRUSH;
        if (value.Contains("item_pop")) return LOG_ITEM.ITEM_POP;
        if (value.Contains("star")) return LOG_ITEM.STAR;
        if (value.Contains("heart")) return LOG_ITEM.HEART;

        return LOG_ITEM.NONE;
    }
}
