/*
 * Runs a welcome-back popup whose claim button grants 400 gemcoin, saves the wallet, logs the
 * supply, calls AddInfinityHeart with 120 and records session keys in PlayerPrefs. OnEnterPopup
 * re-arms the button and clears isOnCoinAnim; the coin animation's completion callback clears it
 * again, and the deferred close waits for that. Closing alone grants nothing.
 */
using UnityEngine;
using System;
using PriveLio;

public class WelcomeBackPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    Camera cam;

    [SerializeField]
    GameObject curtain;

    [SerializeField]
    CoinInfo coinInfo;
    [SerializeField]
    Transform coinStartTfm;

    [SerializeField]
    BoxCollider claimButtonCollider;

    bool isOnCoinAnim;

    public void DoDataExchange()
    {}

    public void OnEnterPopup(object param)
    {
        claimButtonCollider.enabled = true;
        isOnCoinAnim = false;

        BMSoundHelper.Play("popup");
    }

    public void OnLeavePopup()
    {}

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("popdown");
    }

    void OnClickClaim()
    {
        BMSoundHelper.Play("button_click");
        // Turned off at once so repeated taps during the animation cannot grant the reward twice
        // before the popup is entered again.
        claimButtonCollider.enabled = false;

        isOnCoinAnim = true;

        PriveLio.Wallet.Gain("gemcoin", 400);
        PriveLio.Wallet.Save();

        EconomyLog.SendEconomyLog(LOG_FROM.WELCOME_BACK, LOG_TYPE.SUPPLY, "gemcoin", 400);

        coinInfo.StartCoinGap(4);
        coinInfo.CoinAnimation(coinStartTfm.position , 4 , 0 , 400 , ()=>{
            isOnCoinAnim = false;
        });

        HeartSystem.AddInfinityHeart(120);

        // The first delegate closes the popup; the second is its condition, true once the
        // animation callback above has reset isOnCoinAnim.
        Tasker.DoWhen(()=>{
            Scene.ClosePopup("WelcomeBackPopup");
        } , ()=>{
            return !isOnCoinAnim;
        });

        PlayerPrefs.SetFloat("UXTestSessionCheckingStart", Time.time);
        PlayerPrefs.SetString("UXTestLastRewardedDate", System.DateTime.Today.ToString());

        PlayerPrefs.SetString("DailySessionDate", System.DateTime.UtcNow.ToString("yyyy-MM-dd"));

        PlayerPrefs.Save();
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("WelcomeBackPopup");
    }
    

    
}
