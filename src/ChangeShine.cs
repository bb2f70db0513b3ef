/*
 * Runs a repeating fade on two arrow sprites while the component is enabled. Both start
 * transparent, fade in over one second through HOTween, stay lit for the remaining four seconds,
 * then fade out over one second. The next fade-in starts as the one-second fade-out ends, so one
 * cycle takes six seconds.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class ChangeShine : MonoBehaviour
{
	public tk2dSprite arrow1;
	public tk2dSprite arrow2;

	void OnEnable ()
	{
		// Stopping first keeps a re-enable from leaving two copies of the loop running.
		StopCoroutine ("CoAnimateShine");
		StartCoroutine ("CoAnimateShine");
	}

	void OnDisable ()
	{
		StopCoroutine ("CoAnimateShine");
	}

	IEnumerator CoAnimateShine ()
	{
		arrow1.color = new Color(1, 1, 1, 0);
		arrow2.color = new Color(1, 1, 1, 0);

		while (true) {
			HOTween.To (arrow1, 1, new TweenParms().Prop ("color", new Color (1, 1, 1, 1)).Ease(EaseType.Linear));
			HOTween.To (arrow2, 1, new TweenParms().Prop ("color", new Color (1, 1, 1, 1)).Ease(EaseType.Linear));

			// The wait starts when the fade-in starts, so the arrows are fully lit for four of
			// these five seconds.
			yield return new WaitForSeconds (5);

			HOTween.To (arrow1, 1, new TweenParms().Prop ("color", new Color (1, 1, 1, 0)).Ease(EaseType.Linear));
			HOTween.To (arrow2, 1, new TweenParms().Prop ("color", new Color (1, 1, 1, 0)).Ease(EaseType.Linear));

			yield return new WaitForSeconds (1);
		}
	}
}
