/*
 * Plays a pop-in and pop-out scale animation on a popup's target with HOTween and toggles an
 * optional backdrop. AnimateShow and AnimateClose each kill any sequence carrying this component's
 * instance id, reset the scale and play a one-step sequence that ends in the caller's callback.
 * The two coroutines wrap those methods and end once that callback has run.
 */
using System;
using System.Collections;
using PriveLio.Context;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using DWUtil;
using DWUtil.Extension;
using DWUtil.GposSystem;
using PriveLio.Logic.Tutorial;

public class PopupScaleAnimation : MonoBehaviour, IAnimationHandler {
    [SerializeField]
    GameObject target;
    public GameObject Target { get { return target; } set { target = value; } }

    [SerializeField]
    GameObject bg;
    public GameObject BG { get { return bg; } set { bg = value; } }

    [SerializeField]
    private float showDuration = 0.7f;
    public float ShowDuration { get { return showDuration; } set { showDuration = value; } }
    
    [SerializeField]
    private float closeDuration = 0.3f;
    public float CloseDuration { get { return closeDuration; } set { closeDuration = value; } }

    [SerializeField]
	private EaseType showEase = EaseType.EaseOutElastic;
    public EaseType ShowEase { get { return showEase; } set { showEase = value; } }

    [SerializeField]
	private EaseType closeEase = EaseType.EaseInElastic;
    public EaseType CloseEase { get { return closeEase; } set { closeEase= value; } }
	
    [SerializeField]
    private float easeParam = 1.5f;
    public float EaseParam { get { return easeParam; } set { easeParam = value; } }

    /// <summary>
    /// 보정치
    /// </summary>
    const float timeAdjustment = 0.625f;
    float AdjustedShowTime { get { return showDuration * timeAdjustment; } }
    /// <summary>
    /// With the defaults, the show value is 0.7 × 0.625 = 0.4375 and the close value is 0.3 + 0.3 ×
    /// 0.625 = 0.4875. Both are passed as the ease's second parameter, not as durations.
    /// </summary>
    float AdjustedCloseTime { get { return closeDuration + (closeDuration * timeAdjustment); } }
    
    public IEnumerator CoShowAnimation(){

        bool isComplete = false;
        AnimateShow(()=>{ isComplete = true;});

        while(isComplete == false) {
            yield return null;
        }
    }

    public IEnumerator CoHideAnimation() {

        bool isComplete = false;
        AnimateClose(()=>{ isComplete = true;});

        while(isComplete == false) {
            yield return null;
        }
    }

    public void AnimateShow(Action onComplete){

        if(bg != null){
            bg.SetActive(true);
        }

        // Killing by instance id stops a show or close still running on this object before the new
        // sequence takes the same id.
        HOTween.Kill(GetInstanceID());
        target.transform.localScale = Vector3.one;

        var seq = new Sequence(new SequenceParms().IntId(GetInstanceID()));

        var tp = new TweenParms();
        // HOTween.From tweens from the given value to the current one, so the scale grows from
        // zero to the one set just above.
        tp.Prop("localScale", Vector3.zero).Ease(showEase, easeParam, AdjustedShowTime);

        seq.Append(HOTween.From(target.transform, showDuration, tp));

        seq.AppendCallback((TweenEvent twpm) => {
            // When the show ends exactly at full scale, onComplete is handed to Tasker to run
            // after two frames; otherwise it is called at once.
            if(target.transform.localScale == Vector3.one) {
                Debug.Log("FIXME : PopupAnimation Wait 2 frame");
                Tasker.DoNextFrame(() => {
                    if(onComplete != null) onComplete();
                }, 2);
            } else {
                if(onComplete != null) onComplete();
            }
        });

        seq.Play();
    }

    public void AnimateClose(Action onComplete){

        if(bg != null){
            bg.SetActive(false);
        }

        HOTween.Kill(GetInstanceID());
        // This mirrors AnimateShow: the scale is set to zero and From starts at one, so the target
        // shrinks from full size to nothing.
        target.transform.localScale = Vector3.zero;

        var seq = new Sequence(new SequenceParms().IntId(GetInstanceID()));

        var tp = new TweenParms();
        tp.Prop("localScale", Vector3.one).Ease(closeEase, easeParam, AdjustedCloseTime);

        seq.Append(HOTween.From(target.transform, closeDuration, tp));

        seq.AppendCallback((TweenEvent twpm) => {
            if(onComplete != null) onComplete();
        });

        seq.Play();
    }
}
