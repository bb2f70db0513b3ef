/*
 * Pooled floating score label. ShowPoint hides the text, waits for the delay, shows the number,
 * moves it up to y 0.5 while fading it out over 0.4 s, and then returns the object to BMPool. The
 * running coroutine is kept so that Reset and OnDisable can stop a pending display.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using PriveLio.Bubble;
using Holoville.HOTween;

public class ScorePoint : BMRecycler
{
	public tk2dTextMesh text;
	
	private IEnumerator coroutine = null;

	public override void Reset ()
	{
		base.Reset ();
		
		text.transform.localPosition = new Vector3(-0.04f, 0f, -15f);
		if( coroutine != null )
		{
			StopCoroutine(coroutine);
			coroutine = null;
		}
	}
	
	public void ShowPoint(int point, float delay)
	{
		text.gameObject.SetActive(false);
		
		coroutine = CoShowPoint(point, delay);
		StartCoroutine(coroutine);
	}
	
	private void OnDisable()
	{
		if( coroutine != null )
		{
			StopCoroutine(coroutine);
			coroutine = null;
		}
	}

	private IEnumerator CoShowPoint (int point, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		text.gameObject.SetActive(true);
		text.color = Color.white;		
		text.text = string.Format("{0}", point);
		// Numbers of three or more digits use a smaller scale so they fit.
		if( point >= 100 )
		{
			text.scale = new Vector3(0.45f, 0.45f, 1f);
		}
		else
		{
			text.scale = new Vector3(0.5f, 0.5f, 1f);
		}
		
		Color targetColor = text.color;
		targetColor.a = 0f;
		
		// When the sequence completes, the object goes back to the pool.
		Sequence seq = new Sequence(new SequenceParms().OnComplete(delegate(){
			BMPool.Abandon(gameObject);
		}));
		
		Vector3 newPos = text.transform.localPosition;
		newPos.y = 0.5f;
		
		TweenParms tp = new TweenParms().Prop("localPosition", newPos).Ease(EaseType.EaseOutQuad);
		seq.Append(HOTween.To(text.transform, 0.4f, tp));
		
		tp = new TweenParms().Prop("color", targetColor).Ease(EaseType.EaseOutQuad);
		// The fade starts at 0.2 s and lasts 0.2 s, so it ends together with the 0.4 s move.
		seq.Insert(0.2f, HOTween.To(text, 0.2f, "color", targetColor));
		
		seq.Play();
	}
}
