/*
 * Loops a sprite from its awake-time scale toward a target scale while fading its alpha. The loop
 * restarts each time the object is enabled and is completed, then killed, on disable.
 * StartAnimation and StopAnimation can also be called directly, and both complete any running
 * sequence before killing it.
 */
using UnityEngine;
using Holoville.HOTween;

public class AnimateFadeScale : MonoBehaviour {
	public Vector3 scale = new Vector3(2.0f, 2.0f, 2.0f);
	public float duration = 0.3f;
	public float color;
	public LoopType loopType;

	Sequence seq = null;

	/// <summary>
	/// Captured once in Awake so every restart begins from the same scale, not from wherever the
	/// last loop stopped.
	/// </summary>
	Vector3 orgScale;

	void Awake() {
		orgScale = this.transform.localScale;
	}

	void OnEnable() {
		this.StartAnimation();
	}

	void OnDisable() {
		this.StopAnimation();
	}

	public void StartAnimation() {
		if(this.seq != null) {
			this.seq.Complete();
			this.seq.Kill();
		}

		this.transform.localScale = this.orgScale;
		this.FadeScale();
	}

	public void StopAnimation() {
		if(this.seq != null) {
			this.seq.Complete();
			this.seq.Kill();
		}
	}

	void FadeScale() {
		// Alpha is reset to 1 so the fade always starts opaque; the color field is only the end
		// alpha.
		this.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

		// A loop count of -1 repeats without end, and loopType picks how each pass repeats.
		this.seq = new Sequence(new SequenceParms().
		                        Loops(-1, loopType));
		
		this.seq.Insert(0.0f, HOTween.To(this.transform, this.duration, new TweenParms().
		                                 Prop("localScale", this.scale)));

		this.seq.Insert(0.0f, HOTween.To(this.GetComponent<tk2dSprite>(), this.duration, new TweenParms().
		                                 Prop("color", new Color(1.0f, 1.0f, 1.0f, this.color)) ));

		this.seq.Play();
	}		
}
