/*
 * On enable, each sprite starts at the local origin in full white, then tweens over one second to
 * its authored position while fading to transparent. When the whole sequence completes, the Spine
 * skeleton plays its "animation" clip once. Init kills the sequence and resets the sprites, both
 * before playing and on disable.
 */
using UnityEngine;
using Holoville.HOTween;
using Spine.Unity;

public class EffectClear : MonoBehaviour {

	public tk2dSprite[] sprites;
	public SkeletonAnimation animation;

	/// <summary>
	/// Authored positions, read in Awake before Init moves the sprites to zero.
	/// </summary>
	Vector3[] orgSpritesPos;

	Sequence seq;

	void Awake() {
		this.orgSpritesPos = new Vector3[this.sprites.Length];
		for(int i=0, len=this.sprites.Length;i<len;++i) {
			this.orgSpritesPos[i] = this.sprites[i].transform.localPosition;
		}
	}

	void OnEnable() {
		this.Init();
		this.ShowClearEffect();
	}

	void OnDisable() {
		this.Init();
	}

	void Init() {

		if(this.seq != null) {
			HOTween.Kill(this.seq);
			this.seq = null;
		}

		for(int i=0, len=this.sprites.Length;i<len;++i) {
			this.sprites[i].transform.localPosition = Vector3.zero;
			this.sprites[i].color = Color.white;
		}
	}

	void ShowClearEffect() {
		this.seq = new Sequence(new SequenceParms().
		                        OnComplete(

			delegate () {
				if(animation != null) {
					// Plays on track 0 without looping.
					animation.state.SetAnimation(0, "animation", false);
				}
			}
		));


		for(int i=0, len=this.sprites.Length;i<len;++i) {
			this.seq.Insert(0.0f, HOTween.To(this.sprites[i].transform, 1.0f, "localPosition", this.orgSpritesPos[i]) );
			this.seq.Insert(0.0f, HOTween.To(this.sprites[i], 1.0f, "color", new Color(1, 1, 1, 0.0f)) );
		}

		this.seq.Play();
	}
}
