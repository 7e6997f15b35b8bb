/*
 * Plays a one-shot particle effect and destroys its own game object 1.5 seconds later.
 */
using System.Collections;
using UnityEngine;
using PriveLio.Diagnostics;

public class BombAfterCrashHandler : MonoBehaviour,IWidget, IHandlerBase {
  public ParticleSystem  particle;

  public void DoDataExchange() { }

  public void Play()
  {
    StartCoroutine(StartAnimation());
  }

  IEnumerator StartAnimation()
  {
    particle.Play();
    
    yield return new WaitForSeconds(1.5f);
    Debugger.Assert(this != null, "BroochCrashHandler == null");
    // Unity's overloaded null test on this guards the Destroy call.
    if (this != null)
      Destroy(gameObject);
  }
}
