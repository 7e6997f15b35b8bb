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
		// Captured once, so Play always restarts from the load-time colour.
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
		// Shared id: this kills every instance's colour tween.
		HOTween.Kill("AnimateColorChange");
		textObj.color = prevColor;
		TweenParms parms = new TweenParms().Prop("color", afterColor).Loops(-1, LoopType.Yoyo).Id("AnimateColorChange");
		HOTween.To(textObj, 1f, parms);
	}

	public void Stop()
	{
		HOTween.Kill("AnimateColorChange");
		textObj.color = Color.white;
	}
}
