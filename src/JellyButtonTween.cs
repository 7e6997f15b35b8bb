/*
 * Gives a tk2d UI button an elastic scale response to presses. Awake stores the rest scale of
 * either the sprite on this object or an assigned Transform. OnEnable hooks the inherited uiItem's
 * press and release events. Each event then either snaps the scale or starts a HOTween tween.
 * isTweeningUp and internalTweenInProgress are shared between the handlers, so a repeated event in
 * the same direction is ignored and a new tween first completes the running one.
 */
using UnityEngine;
using Holoville.HOTween;

public class JellyButtonTween : tk2dUIBaseItemControl {
	public enum TWEEN_MODE {
		FENCY,
		CHILD
	}
    public TWEEN_MODE mode = TWEEN_MODE.FENCY;
    public bool isDownScale;
    public float onDownScale = 0.9f;
    public float onUpScale = 1.1f;
    public float tweenDuration = 1.3f;
    const string TWEEN_KEY = "BUTTON_TWEEN_";
    
    [SerializeField]
    bool useOnReleaseInsteadOfOnUp;
    public bool UseOnReleaseInsteadOfOnUp { get { return useOnReleaseInsteadOfOnUp; } }
    /// <summary>
    /// Starting true makes a release with no press before it do nothing in TweenButton, because
    /// that call asks for the direction already recorded.
    /// </summary>
    bool isTweeningUp = true;
    bool internalTweenInProgress = false;

    public Transform target;
    /// <summary>
    /// The rest scale is captured once in InitData, and every snap and tween target is a multiple
    /// of it.
    /// </summary>
    Vector3 targetUpScale;
    tk2dBaseSprite targetSprite;


	void Awake()
	{
		InitData();
	}

	/// <summary>
	/// Resetting the tween flags and snapping to the rest scale undoes any press or tween left half
	/// done when the object was disabled.
	/// </summary>
	void OnEnable () 
	{
        if (uiItem) 
        {
            uiItem.OnDown += ButtonDown;
            if (useOnReleaseInsteadOfOnUp) {
                uiItem.OnRelease += ButtonUp;
            } else {
                uiItem.OnUp += ButtonUp;
            }
        }
        internalTweenInProgress = false;
        isTweeningUp = true;
        SetUpScale();
    }
    
    /// <summary>
    /// This reads the same flag as OnEnable, so the handler removed is the one added only while the
    /// flag stays unchanged during the enabled period.
    /// </summary>
    void OnDisable() 
    {
        if (uiItem) 
        {
            uiItem.OnDown -= ButtonDown;
            if (useOnReleaseInsteadOfOnUp) {
                uiItem.OnRelease -= ButtonUp;
            } else {
                uiItem.OnUp -= ButtonUp;
            }
        }
    }
    
    void ButtonDown() {
        if (tweenDuration <= 0f) {
            if (isDownScale) {
                SetDownScale();
            } else {
                SetUpScale();
            }
        } else {
            // The button snaps to the start scale before tweening away from it. With isDownScale
            // it goes from rest to rest × onDownScale. Otherwise, with the default factors, it
            // goes from 0.9 to 1.1 of rest.
            if (isDownScale) {
                SetUpScale();
            } else {
                SetDownScale();
            }
            TweenButton(false);
            internalTweenInProgress = true;
        }
	}
    
    void ButtonUp() {
        if (tweenDuration <= 0f) {
            SetUpScale();
        } else {
            TweenButton(true);
            internalTweenInProgress = true;
        }
    }
    
    /// <summary>
    /// Starts a tween on the button to indicate that the button has been touched.
    /// Does nothing if the button is already tweening in the requested direction.
    /// </summary>
    /// <param name="forUp">True to tween back to the original scale, false to tween to the touched scale.</param>
    private void TweenButton(bool forUp) {
        if (isTweeningUp == forUp) 
            return;

        // Completing the previous tween jumps it to its end before the new tween starts under the
        // same id.
        if (internalTweenInProgress) {
        	HOTween.Complete(TWEEN_KEY + gameObject.name);
        }

        isTweeningUp = forUp;
        
        Vector3 finalTweenScale = Vector3.zero;
        float scale = isDownScale ? onDownScale : onUpScale;
        finalTweenScale = forUp ? targetUpScale : targetUpScale * scale;

		// The id comes from the object's name, so buttons that share a name share it. The elastic
		// ease uses amplitude 1.2 and period 0.15.
		var tweenParms = new TweenParms()
				.Id( TWEEN_KEY + gameObject.name )
				.Ease( EaseType.EaseOutElastic, 1.2f, 0.15f )
				.OnComplete(OnCompleteTween);
		switch (mode)
		{
			case TWEEN_MODE.FENCY:
                tweenParms.Prop("scale", finalTweenScale);
                HOTween.To(targetSprite, tweenDuration, tweenParms);
				break;
			case TWEEN_MODE.CHILD:
				tweenParms.Prop("localScale", finalTweenScale);
				HOTween.To(target, tweenDuration, tweenParms);
				break;
		}


    }
    void OnCompleteTween() {
        internalTweenInProgress = false;
    }

    /// <summary>
    /// This only updates the field; the event actually subscribed changes on the next OnEnable.
    /// </summary>
    public void InternalSetUseOnReleaseInsteadOfOnUp(bool state) {
        useOnReleaseInsteadOfOnUp = state;
    }
    
    private void SetUpScale() {
		switch(mode)
		{
			case TWEEN_MODE.FENCY:
				targetSprite.scale = targetUpScale;
				break;
			case TWEEN_MODE.CHILD:
				target.localScale = targetUpScale;
				break;
		}

    }

    private void SetDownScale() {
		switch(mode)
		{
			case TWEEN_MODE.FENCY:
				targetSprite.scale = targetUpScale * onDownScale;
				break;
			case TWEEN_MODE.CHILD:
				target.localScale = targetUpScale * onDownScale;
				break;
		}
    }
    
	/// <summary>
	/// FENCY needs a tk2dBaseSprite on this object, and CHILD needs target set beforehand; the
	/// other field stays unset in each mode.
	/// </summary>
	void InitData()
	{
		switch(mode)
		{
			case TWEEN_MODE.FENCY:
				targetSprite = transform.GetComponent<tk2dBaseSprite>();
				targetUpScale = targetSprite.scale;
				break;
			case TWEEN_MODE.CHILD:
				targetUpScale = target.localScale;
				break;
		}
	}
}
