/*
 * Plays a colored breaking effect chosen by the remaining life. It sets the color's materials on
 * the bag and on that life's sub particle system, plays that life's particles with a sound, and
 * destroys itself 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class ColorStoneSlabCrashHandler : MonoBehaviour, IWidget, IHandlerBase {

  public Material[] materialLifeZero;
  public Material[] materialLifeOne;
  public ParticleSystem[] particles;
  public ParticleSystem[] particleSubs;
  public ParticleSystem bag;

  public void DoDataExchange() { }

  public void Play(BlockColor color, int life)
  {
    StartCoroutine(StartAnimation(color, life));
  }

  IEnumerator StartAnimation(BlockColor _color, int life)
  {
    // A color value of 0 or below ends the coroutine at once and leaves the object in place.
    if (_color <= 0) {
      yield break;
    }
    
    ParticleSystem particle = particles[life];
    ParticleSystem particleSub = particleSubs[life];
    ParticleSystemRenderer rendererBag = bag.GetComponent<ParticleSystemRenderer>();
    ParticleSystemRenderer rendererSub = particleSub.GetComponent<ParticleSystemRenderer>();

    // Colors are 1-based: color value 1 uses index 0 in both material arrays.
    rendererBag.material = materialLifeZero[(int)_color-1];
    rendererSub.material = materialLifeOne[(int)_color-1];

    particle.Play();
    BMSoundHelper.Play("bag");
    yield return new WaitForSeconds(1.5f);
    Debugger.Assert(this != null, "ColorStoneSlabCrashHandler == null");
    if (this != null)
      Destroy(gameObject);
  }
}
