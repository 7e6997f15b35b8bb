/*
 * Flies a coin to a target along a curved path, resizing it on the way. At the end it passes its
 * coin count to the callback and destroys itself. SetData stores the settings and starts the
 * flight at once through DoDataExchange.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using PriveLio.Diagnostics;

public class ClearCoinHandler : MonoBehaviour, IWidget, IHandlerBase {

  public tk2dSprite icon;

  public GameObject particle;

  Vector3 targetPosition;
  float scale = 1.0f;
  float destScale = 1.0f;
  int coinCount = 1;
  Action<int> callback;

  Vector3[] path;

  public void SetData(Vector3 _targetPosition, float _scale, float _destScale, int _coinCount, Action<int> _callback, Vector3[] _path = null)
  {
    path = _path;
    targetPosition = _targetPosition;
    scale = _scale;
    destScale = _destScale;
    coinCount = _coinCount;
    callback = _callback;
    DoDataExchange();
  }

  public void DoDataExchange()
  {
    float time = UnityEngine.Random.Range(1.5f, 2.0f);
    bool isNewPath = (path == null);
    // Without a given path, one is built from the object's own position; the flight lasts 1.5 to 2
    // s with particles off. A supplied path takes 2 s with particles on.
    if (path == null) {
      path = new Vector3[3];
      Vector3 start = transform.position + (Vector3.back * 10.0f);
      Vector3 end = targetPosition + (Vector3.back * 10.0f);
      path[0] = start;
      // The control point is 2 units above start, with x random within 2 of start. Its z is a
      // further 10 back, so from (0,0,0) it lies at (-2..2, 2, -20) and the ends at z -10.
      path[1] = new Vector3(UnityEngine.Random.Range(start.x-2.0f, start.x+2.0f), start.y+2.0f, start.z) + (Vector3.back * 10.0f);
      path[2] = end;
      gameObject.transform.localScale = Vector3.one * scale;
      particle.SetActive(false);
    } else {
      time = 2.0f;
      particle.SetActive(true);
    }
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
    // A built path resizes over the whole flight. A supplied path keeps its size until the last
    // 0.3 s, from 1.7 s to 2.0 s.
    if (isNewPath) {
      tweenSeq.Insert(0, HOTween.To(gameObject.transform, time, new TweenParms().Prop("localScale",Vector3.one * destScale)));
    } else {
      tweenSeq.Insert(time-0.3f, HOTween.To(gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one * destScale)));
    }

    tweenSeq.Insert(0, HOTween.To(gameObject.transform, time, new TweenParms().Prop("position", new PlugVector3Path(path, PathType.Curved)).Ease(EaseType.EaseInOutSine)));
    tweenSeq.Play();
  }
}
