/*
 * Sets a sub particle system's material for a block color, plays the burst, and destroys the
 * object after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class ColorMagicBallCrashHandler : MonoBehaviour,IWidget, IHandlerBase {
  public Material[] materials;

  public ParticleSystem particle;
  public ParticleSystem particleSub;
  
  public void DoDataExchange() { }

  public void Play(BlockColor _color)
  {
    ParticleSystemRenderer renderer = particleSub.GetComponent<ParticleSystemRenderer>();

    // Colors are 1-based here: color value 1 uses materials[0].
    renderer.material = materials[(int)_color-1];
    StartCoroutine(StartAnimation());
  }

  IEnumerator StartAnimation()
  {
    particle.Play();
    yield return new WaitForSeconds(1.5f);
    Debugger.Assert(this != null, "ColorMagicBallCrashHandler == null");
    if (this != null)
      Destroy(gameObject);
  }
}
