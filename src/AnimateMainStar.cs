/*
 * Repeatedly moves a star sprite along a diagonal, starting from a random point on the top edge or
 * the right side, then fades it out and waits a random interval between passes. A named coroutine
 * drives the loop. StopAnimation stops that coroutine and kills the current sequence, and OnEnable
 * and OnDisable call the start and stop pair.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class AnimateMainStar : MonoBehaviour {

	public tk2dSprite sprite;
	float duration = 2.0f;
	public float intervalMin = 2.0f;
	public float intervalMax = 4.0f;
	public float initDelay;

	public float maxAlpha;
	public float maxY = 13.0f;
	public float minY;
	public GameObject maxYObject;

	Sequence seq = null;

	void OnEnable() {
		this.StartAnimation();
	}

	void OnDisable() {
		this.StopAnimation();
	}

	public void StartAnimation() {
		if(this.seq != null) {
			this.seq.Kill();
		}
		// Started by name so that StopCoroutine("CoStartAnimation") can stop it.
		StartCoroutine("CoStartAnimation");
	}

	IEnumerator CoStartAnimation() {

		// This local maxY hides the field: the field is added as an offset to maxYObject's local y
		// when that object is set.
		float maxY = this.maxY + ((maxYObject != null) ? maxYObject.transform.localPosition.y : 0);
		Vector3 offset = new Vector3(-4, -4, 0);

		yield return new WaitForSeconds(this.initDelay);

		while(true) {
			float x = Random.Range(0, 9.2f);
			float y;
			// When x lands at 5 or above, the start is x = 9 at a random height between minY and
			// maxY. Otherwise the start is the random x along the top at maxY.
			if(x >= 5) {
				x = 9;
				y = Random.Range(this.minY, maxY);	
			} else {
				y = maxY;
			}

			offset.x = Random.Range(-6f, -9f);
			// offset.y copies offset.x, so the star always moves along a 45-degree diagonal.
			offset.y = offset.x;

			Vector3 orgPosition = new Vector3(x, y, 0);
			this.transform.localPosition = orgPosition;


			this.sprite.color = new Color(1, 1, 1, this.maxAlpha);

			this.seq = new Sequence();

			this.seq.Insert(0.0f, HOTween.To(this.transform, this.duration,
			                                 new TweenParms().Prop("localPosition",
			                                                              orgPosition + offset
			                                                              )
			                                 )
			                );
			// The fade starts at duration, once the move ends, and takes half as long. The 1.5 ×
			// duration wait below covers both before the random pause.
			this.seq.Insert(this.duration, HOTween.To(this.sprite, this.duration * 0.5f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)) ));

			this.seq.Play();

			yield return new WaitForSeconds(this.duration * 1.5f);

			yield return new WaitForSeconds(Random.Range(this.intervalMin, this.intervalMax));
		}
	}

	public void StopAnimation() {
		StopCoroutine("CoStartAnimation");

		if(this.seq != null) {
			this.seq.Kill();
			this.seq = null;
		}
	}
}
