/*
 * Shows crown-level progress as a bar and an arrow, mapping levels 0 to 3 through two parallel
 * tables. OnEnterPopup sets the start state, one level back after a fresh clear. OnDidEnterPopup
 * then animates from there to the stored level, and grows the confirm button in after one second.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using BMCommon;
using Data;

public class GemRushPopupHandler : MonoBehaviour, IPopupWnd
{
    public tk2dProgress progress;
    public GameObject progressArrow;
    public GameObject[] enableArrows;
    public GameObject[] glows;
    public GameObject confirmButton;

    /// <summary>
    /// CoAnimation tweens this field by the string "percent", so renaming it breaks that tween.
    /// </summary>
    [HideInInspector]
    public float percent;

    /// <summary>
    /// Both tables are indexed by crown level, so a level outside 0 to 3 throws on lookup.
    /// </summary>
    float[] progressValue = { 0, 15, 50, 100 };
    float[] arrowValue = { -1.53f, -0.84f, 1.5f, 3.9f };

    public GemRushPopupHandler() : base()
    {
    }

    public void DoDataExchange()
    {
    }


    public void OnEnterPopup(object param)
    {
        bool isCrownClear = (bool)param;

        Init(isCrownClear);
    }

    public void OnDidEnterPopup()
    {
        StartCoroutine(CoAnimation());
    }

    public void OnLeavePopup()
    {       
    }

    public void OnWillLeavePopup()
    {
        BMSoundHelper.Play("popdown");
    }

    void Init(bool isCrownClear)
    {
        // After a clear, the start is one level below the stored one. Example: a stored level of 2
        // starts at 15 percent and animates to 50.
        var crownLevel = isCrownClear ? DataContainer<Data.Root>.Data.gamedata.record.crownLevel - 1 : DataContainer<Data.Root>.Data.gamedata.record.crownLevel;

        progress.Percent = progressValue[crownLevel];
        percent = progressValue[crownLevel];
        Vector3 myPos = progressArrow.transform.localPosition;
        myPos.y = arrowValue[crownLevel];
        progressArrow.transform.localPosition = myPos;

        for (int i = 0; i < enableArrows.Length; i++)
        {
            // Arrow i marks level i + 1, so level 0 lights no arrow.
            if (crownLevel-1 == i)
            {
                enableArrows[i].SetActive(true);
                glows[i].SetActive(true);
            }
            else
            {
                enableArrows[i].SetActive(false);
                glows[i].SetActive(false);
            }
        }

        if (!isCrownClear)
        {
            // Without a clear, the start already equals the target: the arrow is hidden at level 0
            // and the button is at full size.
            progressArrow.SetActive(DataContainer<Data.Root>.Data.gamedata.record.crownLevel > 0);
            confirmButton.transform.localScale = Vector3.one;
        }
        else
        {
            progressArrow.SetActive(true);
            confirmButton.transform.localScale = Vector3.zero;
        }
    }

    IEnumerator CoAnimation()
    {
        // Both tweens are inserted at time 0, so the arrow move and the bar fill run together over
        // one second.
        Sequence seq = new Sequence(new SequenceParms().
            OnComplete(() => 
            {
            }));
        
        Vector3 progressArrowPosition = progressArrow.transform.localPosition;
        progressArrowPosition.y = arrowValue[DataContainer<Data.Root>.Data.gamedata.record.crownLevel];

        seq.Insert(0, HOTween.To(progressArrow.transform, 1.0f, new TweenParms().
            Prop("localPosition", progressArrowPosition).
            Ease(EaseType.EaseInOutBack, 2.0f)));

        TweenParms parms = new TweenParms().
            Prop("percent", progressValue[DataContainer<Data.Root>.Data.gamedata.record.crownLevel]).
            Ease(EaseType.EaseInOutBack).
            OnUpdate(() =>
            {
                UpdatePercent();
            }).
            OnComplete(() =>
            {
                // When the fill ends, the lit arrow and glow move to the stored level by the same
                // rule as Init.
                for (int i = 0; i < enableArrows.Length; i++)
                {
                    if (DataContainer<Data.Root>.Data.gamedata.record.crownLevel - 1 == i)
                    {
                        enableArrows[i].SetActive(true);
                        glows[i].SetActive(true);
                    }
                    else
                    {
                        enableArrows[i].SetActive(false);
                        glows[i].SetActive(false);
                    }
                }
            });
        seq.Insert(0, HOTween.To(this, 1.0f, parms));
        seq.Play();

        yield return new WaitForSeconds(1.0f);

        // Runs after the one-second tweens; a button already at full scale is left as it is.
        HOTween.To(confirmButton.transform, 0.5f, new TweenParms().Prop("localScale",Vector3.one).Ease(EaseType.EaseOutBack));
    }

    void UpdatePercent()
    {
        progress.Percent = percent;
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("GemRushPopup");
    }

    void OnEscape()
    {
        Scene.ClosePopup("GemRushPopup");
    }
}
