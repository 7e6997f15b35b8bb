/*
 * Plays a potion shot, starts its bubble particles 0.08 s later, and calls the optional callback
 * after another 0.03 s. The animator then returns to idle, and the game object is kept.
 */
using UnityEngine;
using System;
using System.Collections;
using PriveLio.Diagnostics;

public class BubblePotionHandler : MonoBehaviour, IWidget, IHandlerBase {

  public Animator particle;
  public ParticleSystem bubble;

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
    Debugger.Assert(this != null, "BubblePotionHandler == null");
    particle.Play("shot");
    yield return new WaitForSeconds(0.08f);
    bubble.Play();
    yield return new WaitForSeconds(0.03f);
    if (callback != null) {
      callback();
    }
    particle.Play("idle");
  }
}
