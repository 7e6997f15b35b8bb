/*
 * Gates and plays rewarded video ads per popup, with a daily cap kept in PlayerPrefs.
 * IsAdInterstitialReward decides whether a popup should offer the ad, using network state, the ad
 * manager's readiness and a stored date and count for that popup. ShowVideoAds plays the video
 * and, on success, raises that count through SetRewardCount.
 */
using System;
using PriveLio.Context;
using UnityEngine;

public static class RewardAd
{
    #region Ad Control

    public static int DEFAULT_ADREWARD = 999;
    public static int HEART_ADREWARD = 999;     //하트선물상자
    public static int CONTINUE_ADREWARD = 999;  //Continue
    public static int READY_ADREWARD = 999;     //ready상점 - 클리너 수류탄, 파이어롤링
    public static int STORE_ADREWARD = 2;       //상점 - 무료코인

    public static bool IsAdInterstitialReward( string popupName )
    {
        if( Application.internetReachability == NetworkReachability.NotReachable )
            return false;
            
        if(!AdManager.IsPossibleToShowVideo())
        {
            DWATTHelper.logEvent("VideoAds", new object[] { popupName, "RequestFail"});
            return false;
        }
        
        // Names not matched below keep the default cap. Only StorePopup has a low one, so counts 0
        // and 1 allow the ad and 2 hides it until the day rolls over.
        int adReward = DEFAULT_ADREWARD;
        
        if(popupName.Equals("HeartStorePopup"))
            adReward = HEART_ADREWARD;
        else if(popupName.Equals("ContinuePopup"))
            adReward = CONTINUE_ADREWARD;
        else if(popupName.Equals("ReadyPopup"))
            adReward = READY_ADREWARD;
        else if(popupName.Equals("StorePopup"))
            adReward = STORE_ADREWARD;

        bool result = false;
        string playerPrefsKey = string.Format("{0}_ADREWARD_TIME", popupName);
        string playerPrefsData = PlayerPrefs.GetString(playerPrefsKey, "NONE");
        
        playerPrefsKey = string.Format("{0}_ADREWARD_COUNT", popupName);
        int adCountData = PlayerPrefs.GetInt(playerPrefsKey, 0);
    
        // The first check ever for this popup stores today's date and allows the ad, without
        // touching the count.
        if(playerPrefsData.Equals("NONE")) {
            PlayerPrefs.SetString( string.Format("{0}_ADREWARD_TIME", popupName), DateTime.Now.ToString("yyyy/MM/dd") );
            PlayerPrefs.Save();
            result = true;
        } 
        else {
            // The date is stored without a time, so it parses back as that day's midnight.
            // timespan.Days reaches 1 once the clock passes the next midnight, and that resets the
            // count.
            TimeSpan timespan = DateTime.Now - DateTime.Parse(playerPrefsData);
            
            if(timespan.Days > 0) {
                PlayerPrefs.SetString( string.Format("{0}_ADREWARD_TIME", popupName), DateTime.Now.ToString("yyyy/MM/dd") );
                PlayerPrefs.SetInt( string.Format("{0}_ADREWARD_COUNT", popupName), 0 );
                PlayerPrefs.Save();
                result = true;
            } else {
                // This check uses up no view; the count only grows when ShowVideoAds gets a
                // successful result.
                if(adCountData < adReward)
                    result = true;
                else
                    result = false;
            }
        }

        if(result)
            DWATTHelper.logEvent("VideoAds", new object[] { popupName, "Show"});
        else
            DWATTHelper.logEvent("VideoAds", new object[] { popupName, "Hide"});            
           
        return result;
    }

    public static void SetRewardCount( string popupName )
    {
        string playerPrefsKey = string.Format("{0}_ADREWARD_COUNT", popupName);
        int playerPrefsData = PlayerPrefs.GetInt( playerPrefsKey, 0);
        
        playerPrefsData++;
        PlayerPrefs.SetInt( playerPrefsKey, playerPrefsData );
        PlayerPrefs.Save();
    }
    #endregion

    public static void ShowVideoAds( string popupName, Action<bool> callback )
    {
        // When offline, the callback gets false at once and no analytics event is logged.
        if( Application.internetReachability == NetworkReachability.NotReachable )
        {
            if( callback != null )
                callback(false);
            return;
        }

        DWATTHelper.logEvent("VideoAds", new object[] { popupName, "Click"});

        //광고 재생....
        AdManager.ShowVideo("rvzone", (bool result) => {
            Debug.Log("ShowVideo Callback : " + result);

            if(result) {
                DWATTHelper.logEvent("VideoAds", new object[] { popupName, "Recive"});

                // The view is counted before the caller's callback, so a later
                // IsAdInterstitialReward check already sees it.
                SetRewardCount(popupName);

                if( callback != null )
                    callback(true);
            } else {
                DWATTHelper.logEvent("VideoAds", new object[] { popupName, "Fail"});

                if( callback != null )
                    callback(false);
            }
        });
    }
}
