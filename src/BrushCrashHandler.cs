/*
 * Plays a colored brush animation, plays a sound after 0.8 s, and destroys the object 0.45 s
 * later.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class BrushCrashHandler : MonoBehaviour,IWidget, IHandlerBase {
  public Animator particle;
  
  string[] aniName = new string[] {
    "blue", "red", "purple", "yellow", "green", "orange"
  };

  public void DoDataExchange() { }

  public void Play(int color)
  {
    StartCoroutine(StartAnimation(color));
  }

  IEnumerator StartAnimation(int color)
  {
    // color is 1-based: 1 plays blue and 6 plays orange; values outside 1 to 6 throw an index
    // error.
    particle.Play(aniName[color - 1]);
    yield return new WaitForSeconds(0.8f);
    BMSoundHelper.Play("item_brush");
    yield return new WaitForSeconds(0.45f);
    Debugger.Assert(this != null, "BrushCrashHandler == null");
    if (this != null)
      Destroy(gameObject);
  }
}
