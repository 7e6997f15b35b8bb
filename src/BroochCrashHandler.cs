/*
 * Plays a particle burst and, unless isSound is false, a sound. The game object is destroyed 1.5
 * seconds later.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class BroochCrashHandler : MonoBehaviour, IWidget, IHandlerBase {
  public ParticleSystem  particle;

  public void DoDataExchange() { }

  public void Play(bool isSound = true)
  {
    StartCoroutine(StartAnimation(isSound));
  }

  IEnumerator StartAnimation(bool isSound)
  {
    particle.Play();
    // Passing false plays the particles silently.
    if (isSound) {
      BMSoundHelper.Play("brooch");
    }
    yield return new WaitForSeconds(1.5f);
    Debugger.Assert(this != null, "BroochCrashHandler == null");
    if (this != null)
      Destroy(gameObject);
  }
}
