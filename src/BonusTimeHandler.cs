/*
 * Flies this object along a randomly bent curve from a start to an end position with a particle
 * trail, then destroys it after the given time. Play builds the three-point path and
 * StartAnimation tweens the object's own transform along it.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using PriveLio.Diagnostics;

public class BonusTimeHandler : MonoBehaviour, IWidget, IHandlerBase
{
  public ParticleSystem particle;

  public void DoDataExchange() { }

  public void Play(Vector3 startPosition, Vector3 endPosition, float time)
  {
    Vector3[] path = new Vector3[3];
    Vector3 start = startPosition;
    Vector3 end = endPosition;

    path[0] = startPosition;
    // The control point keeps the start z and lies midway between the ends, with up to 2 units of
    // random x shift.
    path[1] = new Vector3( (start.x+end.x)/2 + Random.Range(-2.0f, 2.0f), (start.y+end.y)/2, start.z);
    path[2] = endPosition;
    
    StartCoroutine(StartAnimation(path, time));
  }
  IEnumerator StartAnimation(Vector3[] path, float time)
  {
    TweenParms parms = new TweenParms().Prop("position",
      new PlugVector3Path(path, PathType.Curved))
      .Ease(EaseType.EaseInOutSine)
      .OnComplete(() => {});
    // The move lasts time-0.2, so it ends 0.2 s before the object is destroyed.
    HOTween.To(transform, time-0.2f, parms);
    particle.Play();
    yield return new WaitForSeconds(time);
    Debugger.Assert(this != null, "BonusTimeHandler == null");
    if (this != null)
      Destroy(gameObject);
  }
}
