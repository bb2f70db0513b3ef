/*
 * Pooled pop-up word. ShowWord picks one of five word sprites at random, bounces it in, then fades
 * and lifts it. When the sequence ends it hands the object back to BMPool. Reset restores the
 * position and color that the fade changed, so a reused instance starts visible at its base
 * height.
 */
using System;
using PriveLio;
using UnityEngine;

public class WordEffect : BMRecycler
{
	private static readonly string[] WORDS = new string[]
	{
		"txtfx_Amazing",
		"txtfx_Awesome",
		"txtfx_Cool",
		"txtfx_Fantastic",
		"txtfx_Great"
	};

	public tk2dSprite image;

	Holoville.HOTween.Sequence seq;

	public override void Reset()
	{
		base.Reset();

		transform.localPosition = new Vector3(0, -3, 0);
		image.color = Color.white;
	}


	/// <summary>
	/// Stops the word's sequence when the object is disabled, before it reaches its end.
	/// </summary>
	void OnDisable(){
		if (seq != null) {
			seq.Kill();
			seq = null;
		}
	}

	public void ShowWord()
	{
		image.gameObject.SetActive(true);
		image.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		// The int overload of Range excludes its upper bound, giving indices 0 to 4 over all five
		// words.
		image.spriteName = WORDS[UnityEngine.Random.Range(0, 5)];

		seq = new Holoville.HOTween.Sequence(
				new Holoville.HOTween.SequenceParms()
				.OnComplete(() =>
				{
					BMPool.Abandon(gameObject);
				}));
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * 1.3f).Ease(Holoville.HOTween.EaseType.EaseOutBounce);
		seq.Insert(0, Holoville.HOTween.HOTween.To(image.transform, 0.3f, parms));
		// At 0.5 s the word fades out and moves up over 0.1 s; the sequence ends at 0.6 s.
		parms = new Holoville.HOTween.TweenParms().Prop("color", new Color(255 / 255f, 255 / 255f, 255 / 255f, 0 / 255f));
		seq.Insert(0.5f, Holoville.HOTween.HOTween.To(image, 0.1f, parms));
		parms = new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0, 3.5f, 0));
		seq.Insert(0.5f, Holoville.HOTween.HOTween.To(transform, 0.1f, parms));
		seq.Play();
	}
}
