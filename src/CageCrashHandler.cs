/*
 * Plays a particle burst with a cage sound, then destroys its game object 1.5 seconds later if
 * Unity's null test shows it still exists.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class CageCrashHandler : MonoBehaviour, IWidget, IHandlerBase {
  public ParticleSystem particle;

  public void DoDataExchange() { }

  public void Play()
  {
    StartCoroutine(StartAnimation());
  }

  IEnumerator StartAnimation()
  {
    particle.Play();
    BMSoundHelper.Play("cage");
    yield return new WaitForSeconds(1.5f);
    Debugger.Assert(this != null, "CageCrashHandler == null");
    if (this != null)
      Destroy(gameObject);
  }
}
