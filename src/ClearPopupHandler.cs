/*
 * Shows the level-clear result. OnEnterPopup unpacks a dictionary of star counts, stage, score and
 * best-score flag into fields. InitUI fills the texts and sprites and credits the coins earned.
 * ShowStarEffect then builds one timed sequence that reveals each earned star and counts up the
 * coin reward. On a best score, CoShowHighScore waits until the star sequence's end time before
 * popping the badge, and the button and escape callbacks close the popup with a RESULT for the
 * caller.
 */
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using UnityEngine;

public class ClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	/// <summary>
	/// Coins for the first, second and third star; a star pays only the first time it is reached,
	/// so clearing with 3 stars after a previous best of 1 pays 3 + 5 = 8.
	/// </summary>
	public static int[] REWARD_COIN = { 2, 3, 5 };
		
	/// <summary>
	/// Passed to the popup's closer, which decides what follows; FailPopupHandler reuses these
	/// values.
	/// </summary>
	public enum RESULT
	{
		CLOSE,
		RETRY,
		NEXT,
	}
	
    [SerializeField]
    private Camera cam;

	[SerializeField]
    private GameObject curtain;

	public tk2dSprite titleBg;

	public tk2dSprite buttonText;
	
	public tk2dSprite badgeHighScore;
	
	public tk2dSprite[] stars;
	
	public tk2dTextMesh stageText;
	public tk2dTextMesh scoreText;
	public tk2dTextMesh rewardCoinText;
	public tk2dTextMesh clearText;
	public GameObject scoreRoot;
	public GameObject closeBtn;
	public GameObject buttonRoot;
	
	public GameObject[] rewards;
	
	public GameObject[] particles;
	
	/// <summary>
	/// Star-reveal sequence, kept so OnLeavePopup can kill it if the popup leaves mid-animation.
	/// </summary>
	Holoville.HOTween.Sequence seq;

	int curStarCount;
	int prevStarCount;
	int stage;
	int score;
	bool isBestScore;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object _param)
    {
    	// The parameter must be a dictionary holding all five keys with these int and bool types;
    	// a missing key or wrong type throws before any UI is set up.
    	Dictionary<string, object> param = (Dictionary<string, object>) _param;
    	curStarCount = (int) param["curStarCount"];
		prevStarCount = (int) param["prevStarCount"];
		stage = (int) param["stage"];
		score = (int) param["score"];
		isBestScore = (bool) param["isBestScore"];
		
		InitUI();
		
		// The returned time is when the last star lands, so the badge appears after the stars.
		float delay = ShowStarEffect(0.5f, curStarCount);
		if ( isBestScore )
		{
			StartCoroutine(CoShowHighScore(delay));	
		}
    }

    public void OnLeavePopup()
    {
    	BMSoundHelper.Play("common_popupOut");

		if ( seq != null )	
		{
			seq.Kill();
			seq = null;	
		}
    }
	
	void InitUI()
	{
		Data.Level level = GameUtils.GM.CurrentLevel;
		stageText.text = string.Format("Level {0}", stage);
		stageText.Commit();
		
		if ( GameUtils.GM.CurrentLevel.isDefeatDebby )
		{
			titleBg.spriteName = "title_hard";	
		}
		else {
			titleBg.spriteName = "title_normal";	
		}
		// All three particles start hidden; each is turned on as its star's reveal ends.
		for ( int i = 0; i < 3; i++ )
		{
			particles[i].SetActive(false);			
		}
		
		if ( GameUtils.GM.CurrentLevel.isDefeatDebby )
		{
			clearText.text = "You beat Debby!";		
		}
		else if ( GameUtils.GM.CurrentLevel.isHarvestTheCarrot )
		{
			clearText.text = "You got a carrot!";		
		}
		else {
			clearText.text = "Level completed!";	
		}
		clearText.Commit();
		
		// Groups thousands, so 12345 shows as "12,345".
		scoreText.text = string.Format("{0:#,###}", score);
		scoreText.Commit();
		
		badgeHighScore.gameObject.SetActive(false);
		
		var scoreBounds = scoreText.GetComponent<Renderer>().bounds.size;
		// pivot이 왼쪽이기때문에 가운데를 맞추기 위함.
		Vector3 scorePos = scoreRoot.transform.localPosition;
		// With a text width of 2 this gives (3.2 + 2) * -0.5 = -2.6, and a best score moves it to
		// -1.9 to leave room for the badge.
		scorePos.x = (3.2f + scoreBounds.x) * -0.5f;
		if ( isBestScore )
		{
			scorePos.x += 0.7f;	
		}
		scoreRoot.transform.localPosition = scorePos;
		rewardCoinText.text = "x 0";
		rewardCoinText.Commit();
		
		// Icons show only for stars not reached before: with prevStarCount 1, icons 1 and 2 show
		// and icon 0 is hidden. ShowStarEffect reads these active states to decide which stars add
		// coins.
		for ( int i = 0, size = 3; i < size; i++ )
		{
			rewards[i].SetActive(i >= prevStarCount);	
		}
		
		// There is a next level only while the current level's num is below the last index of the
		// package's levels; otherwise the button reads OK.
		Data.Level nextLevel = GetNextLevel(DataContainer<Data.Root>.Data.currentPackage, level);
		if ( nextLevel != null )
		{
			buttonText.spriteName = "txt_next";
		}
		else 
		{
			buttonText.spriteName = "txt_ok";
		}
		
		// Coins are credited here, before any animation runs.
		SaveGainCoin();
	}
	
	void SaveGainCoin()
	{
		// Adds rewards for stars in this result and subtracts those already held: cur 2, prev 1
		// gives (2 + 3) - 2 = 3. Nothing is saved when the result is zero or less.
		int gainCoin = 0;
		for ( int i = 0, size = 3; i < size; i++ )
		{
			if ( i < curStarCount )
			{
				gainCoin += ClearPopupHandler.REWARD_COIN[i];	
			}
			if ( i < prevStarCount )
			{
				gainCoin -= ClearPopupHandler.REWARD_COIN[i];	
			}
		}
		
		if ( gainCoin > 0 )
		{
			Wallet.Gain("coin", gainCoin, "clear");
			Wallet.Save();	
		}
	}
	
	float ShowStarEffect(float delay, int starCount)
	{
		// Fewer stars mean slower reveals: 3 stars take 0.3 s each, 1 star takes 0.5 s.
		float duration = 0.6f - (starCount*0.1f);
		// Shared by the per-star callbacks and the completion handler, which plays the coin sound
		// only if some reward was counted.
		int totalReward = 0;
		
		seq = new Holoville.HOTween.Sequence(
				new Holoville.HOTween.SequenceParms()
				.OnComplete(() =>
				{
					if ( totalReward > 0 )
					{
						BMSoundHelper.Play("common_getCoin");	
					}
				}));
		seq.AppendInterval(delay);
		// Each earned star shrinks from 6x scale while fading in, then its callback fires
		// particles, the coin count-up and a numbered sound. delay advances per star, so with 3
		// stars and a 0.5 s start they land at 0.8, 1.1 and 1.4 s, and 1.4 is returned.
		for ( int i = 0, size = 3; i < size; i++ )
		{
			// Stars are reset on every call so a reused popup starts from the same state.
			stars[i].transform.localScale = Vector3.one;
			stars[i].color = new Color(1f, 1f, 1f, 0f);
			
			if ( i < starCount )
			{
				stars[i].gameObject.SetActive(true);
				
				Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * 6f).Ease(Holoville.HOTween.EaseType.EaseInQuart);	
				seq.Insert(delay, Holoville.HOTween.HOTween.From(stars[i].transform, duration, parms));
				
				parms = new Holoville.HOTween.TweenParms().Prop("color", Color.white).Ease(Holoville.HOTween.EaseType.EaseInQuart);	
				seq.Insert(delay, Holoville.HOTween.HOTween.To(stars[i], duration, parms));
				
				// Copies the loop variable so each callback refers to its own star.
				int index = i;
				seq.InsertCallback(delay+duration, () => {
					particles[index].SetActive(true);
					if ( rewards[index].activeSelf )
					{
						// The label animates to the new running total for each rewarded star.
						totalReward += ClearPopupHandler.REWARD_COIN[index];
						tk2dTextMeshEx.IncreaseNumberWithAnimation(rewardCoinText, totalReward, duration,
							(text) => { return "x " + text; });
					}
					
					BMSoundHelper.Play(string.Format("clear_star0{0}", index+1));
				});

				delay += duration;
			}
			else 
			{
				stars[i].gameObject.SetActive(false);	
			}
		}
		seq.Play();
		
		return delay;
	}
	
	IEnumerator CoShowHighScore(float delay)
	{
		// Waits out the star reveals; the badge uses a local sequence that OnLeavePopup does not
		// kill.
		yield return new WaitForSeconds(delay);
		
		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence(
				new Holoville.HOTween.SequenceParms()
				.OnComplete(() =>
				{
					BMSoundHelper.Play("clear_highscore");
				}));
		
		badgeHighScore.transform.localScale = Vector3.one;
		badgeHighScore.color = new Color(1f, 1f, 1f, 0f);
		badgeHighScore.gameObject.SetActive(true);
				
		// Same drop-in as a star: from 6x scale to normal while fading in over 0.5 s.
		Holoville.HOTween.TweenParms tp = new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * 6f).Ease(Holoville.HOTween.EaseType.EaseInQuart);	
		seq.Insert(0f, Holoville.HOTween.HOTween.From(badgeHighScore.transform, 0.5f, tp));
				
		tp = new Holoville.HOTween.TweenParms().Prop("color", Color.white).Ease(Holoville.HOTween.EaseType.EaseInQuart);	
		seq.Insert(0f, Holoville.HOTween.HOTween.To(badgeHighScore, 0.5f, tp));
		
		seq.Play();
	}
	
	/// <summary>
	/// Uses level.num as the level's index in package.levels; with 10 levels, num 9 yields null.
	/// </summary>
	public Data.Level GetNextLevel(Data.Package package, Data.Level level)
	{
		if ( level.num < package.levels.Length - 1 )
		{
			return package.levels[level.num + 1];	
		}
		
		return null;
	}
	
	/////////////////////////////////////////////////////
    // * callback - menu
    void OnEscape()
    {
    	BMSoundHelper.Play("common_btn");
    	
    	Scene.ClosePopup("ClearPopup", RESULT.CLOSE);
    }
    
    void OnClickRetry(tk2dUIItem item)
    {
    	BMSoundHelper.Play("common_btn");
    	
    	Scene.ClosePopup("ClearPopup", RESULT.RETRY);
    }

    void OnClickNext(tk2dUIItem item)
    {
    	BMSoundHelper.Play("common_btn");
    	
    	Scene.ClosePopup("ClearPopup", RESULT.NEXT);
    }

    void OnClickClose(tk2dUIItem item)
    {
    	BMSoundHelper.Play("common_btn");
    	
    	Scene.ClosePopup("ClearPopup", RESULT.CLOSE);
    }
}
