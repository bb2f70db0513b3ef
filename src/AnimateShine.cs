/*
 * Spins the object endlessly around Z, one turn per duration seconds, in the direction set by
 * isClockwise. The tween is rebuilt on each enable and killed on disable.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class AnimateShine : MonoBehaviour {

	Tweener tweener;

	public float duration = 20.0f;
	public bool isClockwise = true;

	void OnEnable() {
		if(this.tweener != null && this.tweener.destroyed == false) {
			this.tweener.Kill();
		}

		this.transform.rotation = Quaternion.Euler(0, 0, 0);

		float z = isClockwise ? -360 : 360;

		// Beyond360 lets the rotation cover the full turn rather than resolve to the identical end
		// orientation.
		TweenParms parms = new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, z), EaseType.Linear, false).Beyond360() )
			.Loops(-1, LoopType.Restart);

		this.tweener = HOTween.To(transform, duration, parms);
	}

	void OnDisable() {

		if(this.tweener != null && this.tweener.destroyed == false) {
			this.tweener.Kill();
			this.tweener = null;
		}

	}
}
