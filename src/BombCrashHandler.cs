/*
 * Plays a bomb explosion: a short animation sized by the bomb type, then particles and a sound.
 * The game object is destroyed 1.7 seconds after the start.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class BombCrashHandler : MonoBehaviour,IWidget, IHandlerBase {
  public Animator    animator;
  public tk2dSprite  butterfly;
  public ParticleSystem  particle;

  public void DoDataExchange() { }

  public void Play(BlockItem type)
  {
    StartCoroutine(StartAnimation(type));
  }

  IEnumerator StartAnimation(BlockItem type)
  {
    butterfly.SetSprite("tntbombB");
    animator.gameObject.SetActive(true);
    // BOMB resets the scale to 1 and BIGBOMB doubles it; any other type keeps the current scale.
    if ((type == BlockItem.BOMB)) {
      transform.localScale = Vector3.one;
    }
    else if ((type == BlockItem.BIGBOMB)) {
      transform.localScale = Vector3.one * 2.0f;
    }
    animator.Play("bombB");
    
    yield return new WaitForSeconds(0.2f);
    // After 0.2 seconds the animator object is hidden, and the particle burst and sound take its
    // place.
    animator.gameObject.SetActive(false);
    particle.Play();
    BMSoundHelper.Play("bomb");
    yield return new WaitForSeconds(1.5f);
    Debugger.Assert(this != null, "BombCrashHandler == null");
    if (this != null)
      Destroy(gameObject);
  }
}
