/*
 * Moves the object along the spline each frame, advancing progress by deltaTime / duration, so
 * duration is seconds per pass.
 */
using UnityEngine;

public class SplineWalker : MonoBehaviour {
	
	public BezierSpline spline;

	public float duration;

	public bool lookForward;

	public SplineWalkerMode mode;

	private float progress;

	private bool goingForward = true;	
	
	void Update () {

		if (goingForward) {
			
			progress += Time.deltaTime / duration;
			
			// Once clamps at the end; Loop wraps (1.05 → 0.05); any other mode reflects (1.05 →
			// 0.95) and turns back.
			if (progress > 1f) {
				if (mode == SplineWalkerMode.Once) {
					progress = 1f;

				}
				
				else if(mode == SplineWalkerMode.Loop){
					progress -= 1f;
					
				}
				else {

					progress = 2f - progress;
					goingForward = false;
				}
			}
			
		}
		
		else {
			progress -= Time.deltaTime / duration;
			
			// Reflects at the start, for example -0.02 → 0.02, then heads forward again.
			if (progress < 0f) {
				progress = -progress;
				goingForward = true;
			}
		}

		Vector3 position = spline.GetPoint(progress);

		transform.localPosition = position;
		
		if (lookForward){
			transform.LookAt(position + spline.GetDirection(progress));
		}
	}
}
