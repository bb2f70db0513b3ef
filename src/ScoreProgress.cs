/*
 * Drives the in-game score bar from the game manager's ready, game-over, score and move events
 * while enabled. Each score change resizes the bar against the third-star threshold and raises the
 * achieved star count, which animates newly reached stars. A move change pulses the move counter,
 * or loops a red warning at five or fewer moves during play. The warning is stopped on reset, game
 * over, disable or a later count above five.
 */
using PriveLio;
using UnityEngine;

public class ScoreProgress : MonoBehaviour
{
	public tk2dTextMesh scoreText;
	public tk2dTextMesh moveText;
	public tk2dSlicedSprite progressFg;
	public tk2dSprite[] stars;
	public Spine.Unity.SkeletonAnimation[] aniStars;
	public GameObject[] particles;

	public Mission mission;
	private float progress;
	private Holoville.HOTween.Sequence warningSeq;

	/// <summary>
	/// Only ResetAchievedStar lowers this; the property can only raise it.
	/// </summary>
	int achievedStarCount;

	int AchievedStarCount
	{
		get
		{
			return achievedStarCount;
		}
		set
		{
			// Equal or lower values are ignored, so a lower score never removes a star.
			if (achievedStarCount != value &&
				achievedStarCount < value)
			{
				// Animates every star the change reaches, so a jump from 0 to 3 animates all three.
				while (achievedStarCount < value)
					AnimationAchievedStar(achievedStarCount++);
			}
		}
	}

	void OnEnable()
	{
		// Paired with the removals in OnDisable, so a disabled bar stops receiving events.
		GameUtils.GM.onGameReady += OnGameReady;
		GameUtils.GM.onGameOver += OnGameOver;
		GameUtils.GM.onChangeScore += OnChangeScore;
		GameUtils.GM.onChangeMove += OnChangeMove;
	}

	public void OnDisable()
	{
		GameUtils.GM.onGameReady -= OnGameReady;
		GameUtils.GM.onGameOver -= OnGameOver;
		GameUtils.GM.onChangeScore -= OnChangeScore;
		GameUtils.GM.onChangeMove -= OnChangeMove;
		if (warningSeq != null)
		{
			warningSeq.Kill();
			warningSeq = null;
		}
	}

	void OnGameReady()
	{
		progress = 0;
		scoreText.text = "0";

		// 27 is the empty bar width; OnChangeScore grows it up to 239.
		progressFg.dimensions = new Vector2(27, 28);

		ResetAchievedStar();
		mission.UpdateMission(GameUtils.GM.CurrentLevel, 1f, true);

		StopWarningEffect();
	}

	public void OnGameOver()
	{
		StopWarningEffect();
	}

	void ResetAchievedStar()
	{
		achievedStarCount = 0;
		// If any threshold is zero, all three become 1, so the divisions by scoreToStar3 here and
		// in OnChangeScore never divide by zero; any score of 1 or more then earns all three
		// stars.
		if (GameUtils.GM.CurrentLevel.scoreToStar1 == 0 ||
			GameUtils.GM.CurrentLevel.scoreToStar2 == 0 ||
			GameUtils.GM.CurrentLevel.scoreToStar3 == 0)
		{
			GameUtils.GM.CurrentLevel.scoreToStar1 = 1;
			GameUtils.GM.CurrentLevel.scoreToStar2 = 1;
			GameUtils.GM.CurrentLevel.scoreToStar3 = 1;
		}
		// Places the first two stars along the bar by their share of the third threshold: 1000 of
		// 4000 gives 0.25 * 4.28 - 2.03 = -0.96. The third star's position is not set here.
		stars[0].transform.localPosition = new Vector3(
			(float)GameUtils.GM.CurrentLevel.scoreToStar1 / GameUtils.GM.CurrentLevel.scoreToStar3 * 4.28f - 2.03f,
			-0.2f,
			-1);
		stars[1].transform.localPosition = new Vector3(
			(float)GameUtils.GM.CurrentLevel.scoreToStar2 / GameUtils.GM.CurrentLevel.scoreToStar3 * 4.28f - 2.03f,
			-0.2f,
			-1);

		// With the count just reset to 0, every star gets the empty sprite.
		SetAchievedStar();

		for (int i = 0; i < 3; i++)
		{
			// Stops tweens still running on the animated stars before hiding them.
			Holoville.HOTween.HOTween.Kill(aniStars[i].transform);
			aniStars[i].gameObject.SetActive(false);
			particles[i].SetActive(false);
		}
	}

	void SetAchievedStar()
	{
		for (int i = 0, max = stars.Length; i < max; i++)
		{
			if (i < AchievedStarCount)
			{
				stars[i].spriteName = "icn_star_progress";
			}
			else
			{
				stars[i].spriteName = "icn_star_empty_progress";
			}
		}
	}

	void OnChangeScore(int score)
	{
		tk2dTextMeshEx.IncreaseNumberWithAnimation(scoreText, score, 0.3f);
		scoreText.Commit();

		// Multiplying by 1f forces float division: 2000 of 4000 gives 27 + 212 * 0.5 = 133, and
		// any score at or past the threshold is capped at 239.
		var scale = score * 1f / GameUtils.GM.CurrentLevel.scoreToStar3;
		var dimensionX = 27 + 212 * scale;
		dimensionX = Mathf.Min(239, dimensionX);
		progressFg.dimensions = new Vector2(dimensionX, 28);

		// Checked from the highest threshold down, so a jump past several thresholds sets the top
		// count at once; below the first threshold nothing changes.
		if (score >= GameUtils.GM.CurrentLevel.scoreToStar3)
		{
			AchievedStarCount = 3;
		}
		else if (score >= GameUtils.GM.CurrentLevel.scoreToStar2)
		{
			AchievedStarCount = 2;
		}
		else if (score >= GameUtils.GM.CurrentLevel.scoreToStar1)
		{
			AchievedStarCount = 1;
		}
	}

	void OnChangeMove(int move)
	{
		// The warning runs only in PLAY; in any other state, or above five moves, the counter
		// pulses once and the warning is cleared, which also restores its scale and color.
		if (move <= 5 && GameUtils.GM.State == GAMESTATE.PLAY)
		{
			StartWarningEffect();
		}
		else
		{
			AnimateMove(moveText.gameObject);
			StopWarningEffect();
		}

		moveText.text = string.Format("{0}", move);
		moveText.Commit();
	}

	void StartWarningEffect()
	{
		if (warningSeq != null)
		{
			StopWarningEffect();
		}
		// Loops back and forth without end: squashes to 0.85 by 1.05 and back over 0.35 s while
		// turning red, then pauses 0.1 s.
		warningSeq = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().Loops(-1, Holoville.HOTween.LoopType.Yoyo));
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0.85f, 1.05f, 1f)).Ease(Holoville.HOTween.EaseType.EaseOutBack);
		warningSeq.Insert(0, Holoville.HOTween.HOTween.To(moveText.transform, 0.15f, parms));
		parms = new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(Holoville.HOTween.EaseType.EaseOutBack);
		warningSeq.Insert(0.15f, Holoville.HOTween.HOTween.To(moveText.transform, 0.2f, parms));
		parms = new Holoville.HOTween.TweenParms().Prop("color", new Color(1f, 0.32f, 0.32f, 1f));
		warningSeq.Insert(0, Holoville.HOTween.HOTween.To(moveText, 0.35f, parms));
		warningSeq.AppendInterval(0.1f);

		warningSeq.Play();
	}

	void StopWarningEffect()
	{
		if (warningSeq != null)
		{
			warningSeq.Kill();
			warningSeq = null;
		}
		moveText.transform.localScale = Vector3.one;
		moveText.color = Color.white;
	}

	Holoville.HOTween.Tweener AnimateMove(GameObject go)
	{
		PriveLio.Diagnostics.Debugger.Assert(go != null, "TimeOrMove.AnimateGain : go is null");
		// Tweens are tagged with the object's instance id, so completing that id first finishes an
		// earlier pulse instead of stacking another; the two yoyo loops grow to 1.2 and return.
		Holoville.HOTween.HOTween.Complete(go.GetInstanceID());
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * 1.2f).IntId(go.GetInstanceID()).Loops(2, Holoville.HOTween.LoopType.Yoyo).Ease(Holoville.HOTween.EaseType.EaseInOutQuad);
		return Holoville.HOTween.HOTween.To(go.transform, 0.14f, parms);
	}

	void AnimationAchievedStar(int i)
	{
		// The animated star starts below its slot at normal size and plays its skeleton animation
		// once. It grows to 2x, then from 1 s moves into place and shrinks back over 0.3 s.
		aniStars[i].transform.localPosition = new Vector3(0, -1.5f, 0);
		aniStars[i].transform.localScale = Vector3.one;
		aniStars[i].gameObject.SetActive(true);

		aniStars[i].state.SetAnimation(0, "animation", false);

		var seq = new Holoville.HOTween.Sequence(
				new Holoville.HOTween.SequenceParms()
				.OnComplete(() =>
				{
					aniStars[i].gameObject.SetActive(false);
					stars[i].spriteName = "icn_star_progress";
					particles[i].SetActive(true);
					AnimateGain(stars[i].gameObject);
					// Reads the count when the sequence ends, not the index i, so once three stars
					// are reached every star finishing afterwards plays the second sound.
					if (this.AchievedStarCount <= 2)
					{
						BMSoundHelper.Play("play_starIn01");
					}
					else 
					{
						BMSoundHelper.Play("play_starIn02");
					}
				}));
		seq.Insert(0, Holoville.HOTween.HOTween.To(aniStars[i].transform, 0.5f, "localScale", new Vector3(2f, 2f, 0)));
		seq.Insert(1, Holoville.HOTween.HOTween.To(aniStars[i].transform, 0.3f, "localPosition", new Vector3(0, 0, 0)));
		seq.Insert(1, Holoville.HOTween.HOTween.To(aniStars[i].transform, 0.3f, "localScale", Vector3.one));
		seq.Play();
	}

	Holoville.HOTween.Tweener AnimateGain(GameObject go)
	{
		PriveLio.Diagnostics.Debugger.Assert(go != null, "Mission.AnimateGain : go is null");
		// Same id-based guard as AnimateMove, with a larger 1.5 pulse over 0.2 s.
		Holoville.HOTween.HOTween.Complete(go.GetInstanceID());
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * 1.5f).IntId(go.GetInstanceID()).Loops(2, Holoville.HOTween.LoopType.Yoyo).Ease(Holoville.HOTween.EaseType.EaseInOutQuad);
		return Holoville.HOTween.HOTween.To(go.transform, 0.2f, parms);
	}
}
