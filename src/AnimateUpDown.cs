/*
 * Bobs the object between its local position from Awake and that position plus offset, using an
 * endlessly yoyo-looping HOTween sequence while the component is enabled.
 */
using UnityEngine;
using Holoville.HOTween;


public class AnimateUpDown : MonoBehaviour
{
	Sequence seq;
	public Vector3 offset = new Vector3(0.0f, 0.15f, 0.0f);
	Vector3 orgPosition;
	public float duration = 1f;

	void Awake()
	{
		orgPosition = this.transform.localPosition;
	}

	void OnEnable()
	{
		StartAnimation();
	}

	void OnDisable()
	{
		StopAnimation();
	}

	public void StartAnimation()
	{
		if (seq != null)
		{
			seq.Complete();
			seq.Kill();
		}
		// Each restart begins from the Awake position, wherever the previous sequence stopped.
		this.transform.localPosition = orgPosition;
		UpDown();
	}

	public void StopAnimation()
	{
		if (seq != null)
		{
			seq.Complete();
			seq.Kill();
		}
	}

	void UpDown()
	{
		seq = new Sequence(new SequenceParms().Loops(-1, LoopType.Yoyo));
		seq.Insert(0f, HOTween.To(this.transform, duration, new TweenParms().Prop("localPosition", orgPosition + offset)));
		seq.Play();
	}
}
