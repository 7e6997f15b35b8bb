/*
 * Stores pending item rewards in the saved game record as a mailbox. `AddPost` appends a reward
 * and saves; `GetPost` grants the item to the wallet, logs it as a post supply, removes that entry
 * and saves. Both raise `OnChangePost` afterward so listeners such as the badge refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using PriveLio;

public class PostSystem
{
    public static event System.Action OnChangePost;

    public static void AddPost(string id, int count, string message)
    {
        // The list is created on first use, so a save without it still accepts posts.
        if (DataContainer<Root>.Data.gamedata.record.postSystem == null)
            DataContainer<Root>.Data.gamedata.record.postSystem = new List<Data.PostSystem>();

        Data.PostSystem newPostSystem = new Data.PostSystem();
        newPostSystem.message = message;
        newPostSystem.itemId = id;
        newPostSystem.itemCount = count;
        DataContainer<Root>.Data.gamedata.record.postSystem.Add(newPostSystem);
        DataContainer<Root>.Data.gamedata.SaveContext();

        if (PostSystem.OnChangePost != null)
            PostSystem.OnChangePost();
    }


    public static void GetPost(Data.PostSystem _postSystem)
    {
        Wallet.Gain(_postSystem.itemId, _postSystem.itemCount);
        EconomyLog.SendEconomyLog(LOG_FROM.FROM_POST, LOG_TYPE.SUPPLY, _postSystem.itemId, _postSystem.itemCount);

        // Removes the entry by reference, so the caller must pass the instance held in the list.
        DataContainer<Root>.Data.gamedata.record.postSystem.Remove(_postSystem);
        DataContainer<Root>.Data.gamedata.SaveContext();

        if (PostSystem.OnChangePost != null)
            PostSystem.OnChangePost();
    }

}
