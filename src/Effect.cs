/*
 * A pooled effect that shows one of several child effects at a position, then returns itself to
 * BMPool. Each Show method first resets position and scale and hides every child, then enables one
 * child. It schedules Recycle either by a timer or, for animator clips, through
 * AnimationCompleted. ShowEffectShoot schedules nothing, and InvokeRecycle lets the caller choose
 * the delay.
 */
using UnityEngine;

public class Effect : BMRecycler {

	public Material[] bubbleMaterials;
	public GameObject cloud;
	public GameObject debby;
	public GameObject clear;
	public GameObject monsterClear;
	public GameObject shoot;
	public GameObject destroyIceBubble;
	public GameObject destroyNormalBubble;
	public tk2dSpriteAnimator tk2dAnimator;
	public ParticleSystem particleBubble;

	void Reset(Vector3 position, float zPos = -10.0f) {
		Vector3 tempPosition = position;
		// The passed position's z is discarded: it is replaced by zPos, which is -10 unless given.
		tempPosition.z = zPos;
		this.transform.position = tempPosition;
		this.transform.localScale = Vector3.one;

		// Hiding every child first keeps a reused instance from still showing an earlier effect.
		this.cloud.SetActive(false);
		this.debby.SetActive(false);
		this.clear.SetActive(false);
		this.monsterClear.SetActive(false);
		this.shoot.SetActive(false);
		this.destroyIceBubble.SetActive(false);
		this.destroyNormalBubble.SetActive(false);
		this.tk2dAnimator.gameObject.SetActive(false);
	}

	public void ShowEffectCloud(Vector3 position) {
		this.Reset(position);

		this.cloud.SetActive(true);
		this.Invoke("Recycle", 0.6f);
	}

	public void ShowEffectClear(Vector3 position) {
		this.Reset(position);

		this.clear.SetActive(true);
		this.Invoke("Recycle", 2.0f);
	}

	public void ShowEffectMonsterClear(Vector3 position) {
		this.Reset(position);

		this.monsterClear.SetActive(true);
		this.Invoke("Recycle", 1.0f);
	}

	public void ShowEffectDestroyNormalBubble(Vector3 position, int colorIndex) {
		this.Reset(position);

		// colorIndex indexes bubbleMaterials directly, so it must lie within that array's bounds.
		this.particleBubble.GetComponent<Renderer>().material = bubbleMaterials[colorIndex];

		this.destroyNormalBubble.SetActive(true);
		this.Invoke("Recycle", 0.6f);
	}

	public void ShowEffectDestroyIceBubble(Vector3 position) {
		this.Reset(position);

		this.destroyIceBubble.SetActive(true);
		this.Invoke("Recycle", 0.6f);
	}

	public void ShowEffectShoot(Vector3 position) {
		this.Reset(position);

		this.shoot.SetActive(true);
	}

	public void ShowBombExplosion(Vector3 position) {
		this.Reset(position);
		// Assigned rather than added, so repeated use replaces the handler instead of stacking
		// copies.
		this.tk2dAnimator.AnimationCompleted = this.OnAnimationCompleted;
		// Rewinds the pooled animator so the clip plays from its first frame.
		this.tk2dAnimator.StopAndResetFrame();
		this.tk2dAnimator.gameObject.SetActive(true);
		this.tk2dAnimator.Play("BombExplosion");
	}

	public void ShowDestroyBubbleBomb(Vector3 position) {
		this.Reset(position);
		this.tk2dAnimator.AnimationCompleted = this.OnAnimationCompleted;
		this.tk2dAnimator.StopAndResetFrame();
		this.tk2dAnimator.gameObject.SetActive(true);
		this.tk2dAnimator.Play("DestroyBubbleByBomb");
	}

	public void ShowEffectDebby(Vector3 position) {
		this.Reset(position);

		this.debby.SetActive(true);
		this.Invoke("Recycle", 0.6f);
	}

	void OnAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
		this.Recycle();
	}

	/// <summary>
	/// Invoke calls this method by its name string, so renaming it breaks the timers.
	/// </summary>
	public void Recycle() {
		BMPool.Abandon(this.gameObject);
	}

	public void InvokeRecycle(float time) {
		// A caller-chosen delay, for example after ShowEffectShoot, which schedules no recycle
		// itself.
		this.Invoke("Recycle", time);
	}
}
