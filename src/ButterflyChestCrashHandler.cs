/*
 * Plays a particle burst with a chest shake sound. After checking the object still exists, it
 * destroys its game object 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class ButterflyChestCrashHandler : MonoBehaviour, IWidget, IHandlerBase {
  public ParticleSystem particle;

  public void DoDataExchange() { }

  public void Play()
  {
    StartCoroutine(StartAnimation());
  }

  IEnumerator StartAnimation()
  {
    particle.Play();
    BMSoundHelper.Play("starchest_shake");
    yield return new WaitForSeconds(1.5f);

    Debugger.Assert(this != null, "ButterflyChestCrashHandler == null");
    if (this != null)
      Destroy(gameObject);
  }
}
