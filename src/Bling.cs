/*
 * Loops a twinkle: it picks a random sprite frame, waits up to half a second, fades to half alpha
 * over one second, then fades back to zero over one second. Disabling kills the sprite's tweens
 * and stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class Bling : MonoBehaviour {

	public tk2dSprite bling;

	void OnEnable() {
		StartCoroutine("CoBling");
	}

	void OnDisable() {
		HOTween.Kill(this.bling);
		StopCoroutine("CoBling");
	}


	IEnumerator CoBling() {

		this.bling.color = new Color(1, 1, 1, 0);

		while(true) {

			// The integer Random.Range excludes its max, so names run from fx_light_1 to
			// fx_light_7.
			this.bling.spriteName = "fx_light_" + Random.Range(1, 8);

			float delay = Random.Range(0.0f, 0.5f);

			yield return new WaitForSeconds(delay);

			this.bling.gameObject.SetActive(true);
			this.bling.transform.localRotation = Quaternion.identity;

			TweenParms parm = new TweenParms().Prop("color", new Color(1, 1, 1, 0.5f));
			HOTween.To(this.bling, 1.0f, parm);

			yield return new WaitForSeconds(1.0f);

			parm = new TweenParms().Prop("color", new Color(1, 1, 1, 0));
			HOTween.To(this.bling, 1.0f, parm);

			yield return new WaitForSeconds(1.0f);

		}
	}

}
