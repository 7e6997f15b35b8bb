/*
 * Plays a combined bomb effect from one animator state and times two sounds against it. The
 * firework sound comes at 0.36 s, the bomb sound at 2.06 s, and the object is destroyed at 3.06 s.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class BombxBombCrashHandler : MonoBehaviour, IWidget, IHandlerBase {
  public Animator animator;

  public void DoDataExchange() { }

  public void Play()
  {
    StartCoroutine(StartAnimation());
  }

  IEnumerator StartAnimation()
  {
    animator.Play("play");
    yield return new WaitForSeconds(0.36f);
    BMSoundHelper.Play("firework");
    yield return new WaitForSeconds(1.7f);
    BMSoundHelper.Play("bomb");
    yield return new WaitForSeconds(1.0f);

    Debugger.Assert(this != null, "BombxBombCrashHandler == null");
    if (this != null)
      Destroy(gameObject);
  }
}
