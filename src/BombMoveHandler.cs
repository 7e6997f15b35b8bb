/*
 * Flies the animator's transform along a randomly bent curve between two points with particles,
 * and destroys the object after the given time.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using PriveLio.Diagnostics;

public class BombMoveHandler : MonoBehaviour, IWidget, IHandlerBase {
  public Animator animator;
  public ParticleSystem particle;

  public void DoDataExchange() { }

  public void Play(Vector3 startPosition, Vector3 endPosition, float time)
  {
    Vector3[] path = new Vector3[3];
    Vector3 start = startPosition + (Vector3.back * 10.0f);
    Vector3 end = endPosition + (Vector3.back * 10.0f);

    path[0] = startPosition;
    // The control point is the midpoint shifted by up to 2 units in x. Its z is 20 units toward -z
    // from the start, while the endpoints keep their own z: start (0,0,0), end (4,2,0) gives
    // (0..4, 1, -20).
    path[1] = new Vector3( (start.x+end.x)/2 + Random.Range(-2.0f, 2.0f), (start.y+end.y)/2, start.z) + (Vector3.back * 10.0f);
    path[2] = endPosition;
    
    StartCoroutine(StartAnimation(path, time));
  }
  IEnumerator StartAnimation(Vector3[] path, float time)
  {
    animator.Play("fly");
    particle.Play();
    TweenParms parms = new TweenParms().Prop("position",
      new PlugVector3Path(path, PathType.Curved))
      .Ease(EaseType.EaseInOutSine)
      .OnComplete(() => { });
    // The move lasts time-0.2, so it ends 0.2 s before the object is destroyed; time should be
    // above 0.2.
    HOTween.To(animator.transform, time-0.2f, parms);
    yield return new WaitForSeconds(time);
    Debugger.Assert(this != null, "BombMoveHandler == null");
    if (this != null)
      Destroy(gameObject);
  }
}
