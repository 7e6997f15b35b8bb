/*
 * Opens a chest: plays a sound and the open animation, and calls the optional callback 0.25
 * seconds later. The animator then returns to idle; the object is kept, so Play can run again.
 */
using UnityEngine;
using System;
using System.Collections;
using PriveLio.Diagnostics;

public class ButterflyChestHandler : MonoBehaviour, IWidget, IHandlerBase {
  public Animator particle;

  public void SetData()
  {
    DoDataExchange();
  }

  public void DoDataExchange() { }

  public void Play(Action callback)
  {
    StartCoroutine(StartAnimation(callback));
  }

  IEnumerator StartAnimation(Action callback)
  {
    Debugger.Assert(this != null, "ButterflyChestHandler == null");
    BMSoundHelper.Play("scroll");
    particle.Play("open");
    yield return new WaitForSeconds(0.25f);
    if (callback != null) {
      callback();
    }
    particle.Play("idle");
  }
}
