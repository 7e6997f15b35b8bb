/*
 * Pulses a TextMeshPro text's colour between its starting colour and afterColor with an endlessly
 * yoyo-looping HOTween tween, started on enable and stopped on disable when isEnableActive is set.
 */
using Holoville.HOTween;
using UnityEngine;

public class AnimateColorChange : MonoBehaviour
{
	public TMPro.TextMeshPro textObj;
	Color prevColor;
	public Color afterColor;
	public bool isEnableActive = true;

	void Awake()
	{
		prevColor = textObj.color;
	}

	void OnEnable()
	{
		if (isEnableActive)
		{
			Play();
		}
	}

	void OnDisable()
	{
		if (isEnableActive)
		{
			Stop();
		}
	}

	public void Play()
	{
		// The id holds this instance's id, so only this instance's colour tween is killed.
		HOTween.Kill("AnimateColorChange" + GetInstanceID());
		textObj.color = prevColor;
		TweenParms parms = new TweenParms().Prop("color", afterColor).Loops(-1, LoopType.Yoyo).Id("AnimateColorChange" + GetInstanceID());
		HOTween.To(textObj, 1f, parms);
	}

	public void Stop()
	{
		HOTween.Kill("AnimateColorChange" + GetInstanceID());
		// Stopping leaves the text white, not in the colour captured in Awake.
		textObj.color = Color.white;
	}
}
