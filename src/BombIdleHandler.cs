/*
 * Shows a bomb's idle sprite and runs a hint flash on it. StartHintAnimation and StopHintAnimation
 * share a tween id made from the game object's instance id. Each call therefore first completes
 * any running hint and resets the sprite to full white.
 */
using Holoville.HOTween;
using UnityEngine;

public class BombIdleHandler : MonoBehaviour,IWidget, IHandlerBase {

  public Animator    animator;
  public tk2dSprite  butterfly;
  public GameObject  particle;

  public void SetData()
  {
    animator.enabled = false;
    butterfly.SetSprite("tntbombB");
    particle.SetActive(true);
    DoDataExchange();
  }

  public void DoDataExchange() { }

  public void StartHintAnimation()
  {
    HOTween.Complete(gameObject.GetInstanceID().ToString());
    butterfly.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    
    // The sequence fades the sprite to grey over 0.3 s and back to white over the next 0.3 s, and
    // runs 3 loops in yoyo mode.
    Sequence mySequence = new Sequence (new SequenceParms()
      .Id (gameObject.GetInstanceID().ToString()).Loops(3, LoopType.Yoyo));
    mySequence.Insert(0, HOTween.To( butterfly, 
      0.3f, new TweenParms().Prop("color",new Color(0.5f, 0.5f, 0.5f, 1.0f) )));
    mySequence.Insert(0.3f, HOTween.To( butterfly, 
      0.3f, new TweenParms().Prop("color",new Color(1.0f, 1.0f, 1.0f, 1.0f) )));
    mySequence.Play();
  }

  public void StopHintAnimation()
  {
    HOTween.Complete(gameObject.GetInstanceID().ToString());
    butterfly.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
  }
}
