/*
 * Moves a coin straight to a target over one second, then passes its coin count to the callback
 * and destroys itself. SetData stores the settings and starts the tween at once.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using PriveLio.Diagnostics;

public class CoinHandler : MonoBehaviour, IWidget, IHandlerBase {

  public tk2dSprite icon;

  Vector3 targetPosition;
  float scale = 1.0f;
  float destScale = 1.0f;
  int coinCount = 1;
  Action<int> callback;

  public void SetData(Vector3 _targetPosition, float _scale, float _destScale, int _coinCount, Action<int> _callback)
  {
    targetPosition = _targetPosition;
    scale = _scale;
    destScale = _destScale;
    coinCount = _coinCount;
    callback = _callback;
    DoDataExchange();
  }

  public void DoDataExchange()
  {
    float time = 1.0f;
    Sequence tweenSeq = new Sequence (new SequenceParms ()
                                      .OnComplete(() => {
      Debugger.Assert(this != null, "BubbleScoreHandler  == null");
      if (callback != null) {
        callback(coinCount);
      }
      if (this != null) {
        Destroy( gameObject );
      }
    }));
    // Resizing to destScale starts at 0.8 s and takes the remaining 0.2 s, so the size changes
    // only at the end of the move.
    tweenSeq.Insert(0.8f, HOTween.To(gameObject.transform, time-0.8f, new TweenParms().Prop("localScale", Vector3.one * destScale)));
    tweenSeq.Insert(0, HOTween.To(gameObject.transform, time, new TweenParms().Prop("position", targetPosition).Ease(EaseType.EaseInOutSine)));
    tweenSeq.Play();
  }
}
