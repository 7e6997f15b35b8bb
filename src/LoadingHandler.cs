/*
 * Shows a loading screen that loads the "Play" scene in the background once BMConsent.Begin calls
 * back, and drives a progress bar and percentage text from that load. The callback sets
 * isCheckGDPR, which gates every SetProgress call, and starts CoMoveProgress, which holds scene
 * activation until the displayed value reaches 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class LoadingHandler : MonoBehaviour
{
    public tk2dCamera cam;
    public tk2dProgress progress;
    public TMPro.TextMeshPro progressText;

    AsyncOperation asyncOp;

    public tk2dSprite background;

    bool isCheckGDPR = false;

    void Awake()
    {
        Screen.fullScreen = false;
    }

    void Start()
    {
        BMConsent.Begin(() =>
        {
            //DWATT 로딩시간 체크.
            DWATTLight.logEvent("LoadCompleteTime", Time.realtimeSinceStartup.ToString(), "IN");

            StartCoroutine(CoMoveProgress());
            isCheckGDPR = true;
        });
    }

    void SetProgress(float progressValue)
    {
        if (!isCheckGDPR)
            return;

        // Takes a 0 to 1 fraction: 0.456 shows "45%" and sets the bar to 45.6.
        int cProgressValue = (int)(progressValue * 100f);

        progressText.text = cProgressValue.ToString() + "%";
        progress.Percent = progressValue * 100f;
    }

    IEnumerator CoMoveProgress()
    {
        Handheld.StartActivityIndicator();

        asyncOp = SceneManager.LoadSceneAsync("Play");

        asyncOp.allowSceneActivation = false;

        float timer = 0.0f;
        while (!asyncOp.isDone)
        {
            yield return null;

            timer += Time.deltaTime;

            float progressValue = 0.0f;
            if (asyncOp.progress >= 0.9f)
            {
                // progressValue restarts at 0 each frame, so this gives min(timer * 0.5, 1). It is
                // exactly 1 once timer reaches 2, and only then is activation allowed, which lets
                // isDone become true.
                progressValue = Mathf.Lerp(progressValue, 1f, timer * 0.5f);
                SetProgress(progressValue);

                if (progressValue == 1f)
                    asyncOp.allowSceneActivation = true;
            }
            else
            {
                // Ramps toward the current load progress, e.g. progress 0.6 at timer 1 shows 0.3;
                // once the display has caught up, timer restarts at 0.
                progressValue = Mathf.Lerp(progressValue, asyncOp.progress, timer * 0.5f);
                SetProgress(progressValue);

                if (progressValue >= asyncOp.progress)
                {
                    timer = 0f;
                }
            }
        }
    }
}
