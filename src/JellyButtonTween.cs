/*
 * Gives a tk2d UI button a springy scale response. Pressing tweens the target to a press scale,
 * and releasing springs it back to its rest scale. FENCY mode scales this object's sprite; CHILD
 * mode scales the separate target transform. Handlers attach in OnEnable to OnDown and to either
 * OnUp or OnRelease, and detach the same way in OnDisable. A tweenDuration of zero or less
 * switches to instant scale changes.
 */
using UnityEngine;
using Holoville.HOTween;

public class JellyButtonTween : tk2dUIBaseItemControl {

	/// <summary>
	/// Tweens are tagged with this prefix plus the GameObject name so a running one can be
	/// completed by id. Buttons with the same name share one id.
	/// </summary>
	private const string TWEEN_KEY = "BUTTON_TWEEN_";

	public enum TWEEN_MODE {
		FENCY,
		CHILD
	}

	public TWEEN_MODE mode;

	public bool isDownScale;
	public float onDownScale = 0.9f;
	public float onUpScale = 1.1f;
	public float tweenDuration = 1.3f;

    public Transform target;

	/// <summary>
	/// Starts true, so a release that comes before any press tween returns early in TweenButton.
	/// </summary>
	private bool isTweeningUp = true;
	/// <summary>
	/// Rest scale captured in InitData; the press scale is this value times onDownScale or
	/// onUpScale.
	/// </summary>
	private Vector3 targetUpScale;
	private tk2dBaseSprite targetSprite;

	[SerializeField] private bool useOnReleaseInsteadOfOnUp = false;
    public bool UseOnReleaseInsteadOfOnUp { get { return useOnReleaseInsteadOfOnUp; } }

	private bool internalTweenInProgress = false;

	void Awake() {
        InitData();
	}

    private void OnEnable() {

        if (this.uiItem)
		{
			uiItem.OnDown += ButtonDown;
			if (useOnReleaseInsteadOfOnUp)
				uiItem.OnRelease += ButtonUp;
			else
				uiItem.OnUp += ButtonUp;
		}
		// Also restores the rest scale, so a button disabled mid-tween comes back at normal size.
		internalTweenInProgress = false;
		SetUpScale();
    }

	private void OnDisable() {
		if(this.uiItem)
		{
			uiItem.OnDown -= ButtonDown;
			if (useOnReleaseInsteadOfOnUp)
				uiItem.OnRelease -= ButtonUp;
			else
				uiItem.OnUp -= ButtonUp;
		}
	}

	void ButtonDown() {

		if(this.tweenDuration <= 0) {
			if(isDownScale) {
				this.SetDownScale();
			}
			else {
				this.SetUpScale();
			}
		} else {
			// The scale snaps first, then springs to the press scale. With rest 1, onDownScale 0.9
			// and onUpScale 1.1: if isDownScale, it snaps to 1 and springs to 0.9; otherwise it
			// snaps to 0.9 and springs to 1.1.
			if(isDownScale) {
				this.SetUpScale();
			}
			else {
				this.SetDownScale();
			}

			this.TweenButton(false);
			this.internalTweenInProgress = true;
		}
	}

	void ButtonUp() {

		if(this.tweenDuration <= 0) {
			if(isDownScale) {
				this.SetUpScale();
			}
			else {
				this.SetDownScale();
			}
		} else {

			this.TweenButton(true);
			this.internalTweenInProgress = true;
		}
	}

	void TweenButton(bool forUp) {

		// A press while already pressed, or a release while already up, does nothing.
		if(this.isTweeningUp == forUp) {
			return;
		}

		// Jumps the previous spring to its end so the new tween doesn't run against it.
		if(this.internalTweenInProgress) {
			HOTween.Complete (TWEEN_KEY + this.gameObject.name );
		}

		this.isTweeningUp = forUp;

		Vector3 value = Vector3.zero;

		float pressScale = this.isDownScale ? this.onDownScale : this.onUpScale;

		// Example: with rest (1,1,1), isDownScale and onDownScale 0.9, the press target is
		// (0.9,0.9,0.9) and the release target is (1,1,1).
		value = forUp? this.targetUpScale: this.targetUpScale * pressScale;

		TweenParms parm = new TweenParms()
			.Id(TWEEN_KEY + this.gameObject.name)
			.Ease (EaseType.EaseOutElastic, 1.2f, 0.15f )
			.OnComplete(this.OnCompleteTween)
		;
		
		switch(this.mode) {
		case TWEEN_MODE.FENCY:
			parm.Prop("scale", value);
			HOTween.To(this.targetSprite, this.tweenDuration, parm);
			break;
		case TWEEN_MODE.CHILD:
			parm.Prop("localScale", value);
			HOTween.To(this.target, this.tweenDuration, parm );
			break;
		}
	}

	void OnCompleteTween() {
		// Cleared here so TweenButton only completes tweens that are still running.
		this.internalTweenInProgress = false;
	}

	public void InternalSetUseOnReleaseInsteadOfOnUp(bool state) 
    {
		useOnReleaseInsteadOfOnUp = state;
	}

	void SetUpScale() {
		switch(this.mode) {
		case TWEEN_MODE.FENCY:
			this.targetSprite.scale = this.targetUpScale;
			break;
		case TWEEN_MODE.CHILD:
			this.target.localScale = this.targetUpScale;
			break;
		}
	}

	void SetDownScale() {
		switch(this.mode) {
		case TWEEN_MODE.FENCY:
			this.targetSprite.scale = this.targetUpScale * this.onDownScale;
			break;
		case TWEEN_MODE.CHILD:
			this.target.localScale = this.targetUpScale * this.onDownScale;
			break;
		}		
	}

    /// <summary>
    /// Runs in Awake, before any scale call. FENCY needs a tk2dBaseSprite on this object; CHILD
    /// needs target assigned.
    /// </summary>
    void InitData()
    {
        switch (this.mode)
        {
            case TWEEN_MODE.FENCY:
                {
                    this.targetSprite = this.transform.GetComponent<tk2dBaseSprite>();
                    this.targetUpScale = this.targetSprite.scale;
                    break;
                }
            case TWEEN_MODE.CHILD:
                {
                    this.targetUpScale = this.target.localScale;
                    break;
                }
        }
    }
}
