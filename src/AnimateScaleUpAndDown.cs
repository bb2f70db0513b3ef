/*
 * On each enable, snaps the object to 0.6 scale, eases it up to upScale, then quickly settles it
 * to 1. Disabling kills the sequence.
 */
using UnityEngine;
using Holoville.HOTween;

public class AnimateScaleUpAndDown : MonoBehaviour {

	public Vector3 upScale = new Vector3(1.1f, 1.1f, 1.0f);
	public float duration = 0.3f;

	Sequence seq = null;

	void OnEnable() {
		if(this.seq != null) {
			this.seq.Kill();
		}
		this.SetScale();
		this.ScaleUpAndDown();
	}

	void OnDisable() {
		if(this.seq != null) {
			this.seq.Kill();
		}
	}

	public void SetScale() {
		this.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
	}

	void ScaleUpAndDown() {

		this.seq = new Sequence();

		this.seq.Insert(0.0f, HOTween.To(this.transform, this.duration, new TweenParms().Prop("localScale", this.upScale).Ease(EaseType.EaseOutQuad)) );

		// Starts when the first tween ends and lasts a tenth as long; for example, 0.3 s up, then
		// 0.03 s to (1,1,1).
		this.seq.Insert(this.duration, HOTween.To(this.transform, this.duration * 0.1f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutQuad)) );

		this.seq.Play();
	}
}
