/*
 * Shows an episode map whose pages are open up to the episode holding a given level, and can play
 * an unlock animation for the newest one. OnEnterPopup unpacks its parameter. SetLock sets the
 * backgrounds and locks and stores lastIndex, which StartAnimation then uses to pick the animator.
 * During an unlock, the close button stays hidden until the animation shows both buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;
using Holoville.HOTween;

public class EpisodePopupHandler : MonoBehaviour, IPopupWnd, IScrollLevel
{
    [SerializeField]
    tk2dCamera cam;
    [SerializeField]
    GameObject curtain;

    public GameObject[] bgs;
    public GameObject[] locks;
    public GameObject[] particles;
    public tk2dUIScrollPage pager;

    int lastLevel;
    bool isUnlockEpisode;
    int lastIndex;

    public GameObject btnContinue;
    public GameObject btnClose;
    public GameObject curtain2;
    public Animator[] animator;

    public EpisodePopupHandler() : base()
    {
    }

    public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
        BMSoundHelper.Play("scroll");
    }

    public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
    }

    public void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable)
    {
        enable = false;
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        curtain2.SetActive(false);
        // param must be an object array holding an int level and then a bool unlock flag; any
        // other shape throws on the cast.
        object[] a = (object[])param;
        lastLevel = (int)a[0];
        isUnlockEpisode = (bool)a[1];

        btnContinue.SetActive(false);
        // During an unlock, closing stays unavailable until StartAnimation shows the button.
        btnClose.SetActive(!isUnlockEpisode);

        SetLock(lastLevel, isUnlockEpisode);



        if (isUnlockEpisode)
        {
            StartCoroutine(StartAnimation());
        }
    }

    public void OnLeavePopup()
    {
    }

    public void OnWillLeavePopup()
    {
    }

    private void SetLock(int lastLevel, bool isUnlockEpisode)
    {
        lastIndex = Episode.GetOpenLastIndex(lastLevel);

        for (int i = 0; i < bgs.Length; i++)
        {
            particles[i].SetActive(false);

            // lastIndex is used as one-based, so index lastIndex - 1 is the newest open episode.
            // Example: lastIndex 3 with unlock shows pages 0 and 1 open and keeps page 2 locked
            // for its animation.
            if (lastIndex - 1 == i && isUnlockEpisode)
            {
                bgs[i].SetActive(false);
                locks[i].SetActive(true);
            }
            else if (lastIndex > i)
            {
                bgs[i].SetActive(true);
                locks[i].SetActive(false);
            }
            else
            {
                bgs[i].SetActive(false);
                locks[i].SetActive(true);
            }
        }

        // Turns to the newest open episode's page with the same one-based index.
        pager.ChangePage(lastIndex - 1, false, 0.5f);
    }

    IEnumerator StartAnimation()
    {
        BMSoundHelper.Play("episode_bgm");
        curtain2.SetActive(true);
        animator[lastIndex-1].enabled = true;
        animator[lastIndex-1].Play("play");
        // Waits four seconds for the unlock animation; curtain2 stays active until the end.
        yield return new WaitForSeconds(4);
        btnContinue.SetActive(true);
        btnClose.SetActive(true);
        // Both buttons start at zero scale and grow to full size over 0.5 s with an overshooting
        // ease.
        btnContinue.transform.localScale = new Vector3(0, 0, 0);
        btnClose.transform.localScale = new Vector3(0, 0, 0);
        HOTween.To(btnContinue.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack, 1f));
        HOTween.To(btnClose.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack, 1f));
        yield return new WaitForSeconds(0.5f);
        animator[lastIndex - 1].enabled = false;
        curtain2.SetActive(false);
    }



    void OnClickClose()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("EpisodePopup");
    }

    void OnEscape()
    {
        Scene.ClosePopup("EpisodePopup");
    }
}
