/*
 * Plays a rocket animation, switches to its shot state with a sound after 1.03 seconds, and
 * destroys its game object 1.1 seconds after that.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class BombRocketCrashHandler : MonoBehaviour, IWidget, IHandlerBase {
  public Animator animator;

  public void DoDataExchange() { }

  public void Play()
  {
    StartCoroutine(StartAnimation());
  }

  IEnumerator StartAnimation()
  {
    animator.Play("play");
    yield return new WaitForSeconds(1.03f);
    BMSoundHelper.Play("firerocket");
    animator.Play("shot");
    yield return new WaitForSeconds(1.1f);
    Debugger.Assert(this != null, "BombRocketCrashHandler == null");
    if (this != null)
      Destroy(gameObject);
  }
}
