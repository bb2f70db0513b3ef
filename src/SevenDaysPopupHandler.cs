/*
 * Runs a seven-day login reward kept in PlayerPrefs as the first day's date plus seven
 * comma-separated 0/1 claim flags. IsOpenSevenDaysPopup reports whether today's index lies in 0–6
 * and is unclaimed. SetUI, run on entry, computes the same index, styles each RewardItem, grants
 * today's reward at once and marks it claimed. Get only plays the reveal; the gift box day plays
 * its Spine animation before showing the coins.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Spine;
using System;
using UnityEngine;
using Spine.Unity;
using PriveLio.Store;
using PriveLio;

public class SevenDaysPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	/// <summary>
	/// SetUI indexes days, types and rewardCounts with the same i, so days needs no more than seven
	/// slots.
	/// </summary>
	public RewardItem[] days;

	public GameObject rewardRoot;
	public GameObject rewardAni;
	public GameObject coloredPaper;
	public GameObject btnOK;

	public tk2dSprite rewardIcon;
	
	public SkeletonAnimation rewardBox;
	
	public Transform rewardTextRoot;
	public tk2dTextMesh rewardCount;
	public tk2dTextMesh rewardText;
	
	/// <summary>
	/// The number of days since the stored first date; 0 on the first day.
	/// </summary>
	private int index;
	
	private REWARD_ITEM_TYPE[] types = new REWARD_ITEM_TYPE[]
			{
				REWARD_ITEM_TYPE.COIN,
				REWARD_ITEM_TYPE.COIN,
				REWARD_ITEM_TYPE.RAINBOW,
				REWARD_ITEM_TYPE.COIN,
				REWARD_ITEM_TYPE.SUPERGUIDE,
				REWARD_ITEM_TYPE.BOMB,
				REWARD_ITEM_TYPE.GIFTBOX
			};

	/// <summary>
	/// The gift box entry's 1 is not used, because RewardItem forces 80 coins.
	/// </summary>
	private int[] rewardCounts = new int[] { 15, 20, 1, 25, 1, 2, 1 };
	
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
        BMSoundHelper.Play("common_popupIn");
		SetUI();
    }

	public void OnLeavePopup()
	{
        BMSoundHelper.Play("common_popupOut");
    }

	private void OnEscape()
	{
		BMSoundHelper.Play("common_btn");

		Scene.ClosePopup("SevenDaysPopup");
	}

	public static bool IsOpenSevenDaysPopup()
	{
		// 진행 시작한 날짜를 구해온다.
		string firstDate = PlayerPrefs.GetString("dailyRewardFirstDate", DateTime.Today.ToString());
		// The date is stored with DateTime.ToString and read back with DateTime.Parse.
		DateTime date = DateTime.Parse(firstDate);

		// 연속로그인 체크를 위해 진행 중이던 날을 구한다.
		int index = (DateTime.Today - date).Days;

		//7일 이벤트 기간이 지났을경우 굳이 호출하지 않는다.
		if (index > 6 || index < 0)
		{
			return false;
		}

		string[] infoArr = PlayerPrefs.GetString("dailyRewardInfo", "0,0,0,0,0,0,0").Split(',');

		if (infoArr[index].Equals("0"))
		{
			return true;
		}

		return false;
	}

	private void SetUI()
	{
		// * 종이이펙트 꺼준다.
		coloredPaper.SetActive(false);
		rewardRoot.SetActive(false);

		//첫 시작 날짜가 저장된 경우가 아니라면 새로저장한다.
		if (!PlayerPrefs.HasKey("dailyRewardFirstDate"))
		{
			PlayerPrefs.SetString("dailyRewardFirstDate", DateTime.Today.ToString());
			PlayerPrefs.SetString("dailyRewardInfo", "0,0,0,0,0,0,0");
		}
		
		string firstDate = PlayerPrefs.GetString("dailyRewardFirstDate", DateTime.Today.ToString());
		string[] infoArr = PlayerPrefs.GetString("dailyRewardInfo", "0,0,0,0,0,0,0").Split(',');

		DateTime date = DateTime.Parse(firstDate);

		index = (DateTime.Today - date).Days;
		
		for (int i = 0, max = days.Length; i < max; i++)
		{
			days[i].SetData(types[i], rewardCounts[i], i, index, infoArr[i].Equals("1") ? true : false);
		}

		//end and save
		Wallet.Gain(days[index].rewardItemName, days[index].count, "7DaysEvent");
		Wallet.Save();
		
		infoArr[index] = "1";

		string infoStr = string.Empty;
		
		// Rejoins the flags, e.g. 1,1,0,0,0,0,0.
		for (int i = 0, max = infoArr.Length; i < max; i++)
		{
			if (i == 0)
			{
				infoStr += infoArr[i];
				continue;
			}
			
			infoStr += "," + infoArr[i];
		}

		PlayerPrefs.SetString("dailyRewardInfo", infoStr);
		PlayerPrefs.Save();
	}
	
	private void ShowGiftBox()
	{
		rewardIcon.gameObject.SetActive(true);
		// The icon grows from scale 0 and rises from y 0.2 to 0.7 over 0.5 s. This runs 1.7 s
		// after the pang animation starts.
		rewardIcon.transform.localScale = Vector3.zero;
		rewardIcon.transform.localPosition = new Vector3(0f, 0.2f, -3f);

		HOTween.To(rewardIcon.transform, 0.5f, "localScale", Vector3.one);
		HOTween.To(rewardIcon.transform, 0.5f, "localPosition", new Vector3(0f, 0.7f, -3f));

		rewardTextRoot.gameObject.SetActive(true);
		btnOK.SetActive(true);
	}

	private void EndAniGiftBox(AnimationState state, int trackIndex, int loopCount)
	{
		// Removed inside the handler so it fires once per AnimationReward call.
		rewardBox.state.Complete -= EndAniGiftBox;
        BMSoundHelper.Play("common_fanfare");

        coloredPaper.SetActive(true);
	}

	private void AnimationReward()
	{
		// Stops any running tweens so a repeated press restarts the reveal.
		HOTween.Kill(rewardAni.transform);
		btnOK.SetActive(false);
		
		rewardRoot.SetActive(true);
		rewardAni.transform.localScale = Vector3.one;
		
		rewardCount.text = string.Format("{0}", days[index].count);
		rewardCount.Commit();
		
		string itemName = days[index].rewardItemName;
		
		// Capitalizes and pluralizes: rainbow with count 1 gives Rainbow., coin with 20 gives
		// Coins..
		itemName = char.ToUpper(itemName[0]) + itemName.Substring(1);
		itemName += days[index].count > 1 ? "s." : ".";

		rewardText.text = itemName;
		rewardText.Commit();

		if (types[index] == REWARD_ITEM_TYPE.GIFTBOX)
		{
			rewardBox.gameObject.SetActive(true);
			rewardIcon.gameObject.SetActive(false);
			// Preset to coin2 for ShowGiftBox, since the gift box pays coins.
			rewardIcon.spriteName = "coin2";
		}
		else
		{
			rewardBox.gameObject.SetActive(false);
			rewardIcon.spriteName = days[index].icon.spriteName;
			rewardIcon.transform.localScale = Vector3.one;
			rewardIcon.transform.localPosition = new Vector3(0f, 0f, -3f);
			rewardIcon.gameObject.SetActive(true);
		}
		
		//set position
		float space = 0.2f;
		float width = 2.95f;
		width += space;
		width += rewardCount.GetComponent<Renderer>().bounds.size.x;
		width += space;

		rewardText.transform.localPosition = new Vector3(width, 0f, -1f);
		width += rewardText.GetComponent<Renderer>().bounds.size.x;

		rewardTextRoot.localPosition = new Vector3(width * -0.5f, -2.37f, 0f);
		
		// Starts from zero; the sequence below scales it to 1 over 0.3 s with EaseOutBack.
		rewardAni.transform.localScale = Vector3.zero;
		
		if (types[index] == REWARD_ITEM_TYPE.GIFTBOX)
		{
			rewardTextRoot.gameObject.SetActive(false);

			rewardBox.state.SetAnimation(0, "ani_giftbox_pang", false);
			rewardBox.state.Complete += EndAniGiftBox;

			Invoke("ShowGiftBox", 1.7f);
		}
		else
		{
            BMSoundHelper.Play("common_fanfare");
            coloredPaper.SetActive(true);
			btnOK.SetActive(true);
		}
		
		Sequence sequence = new Sequence();
		sequence.Append(HOTween.To(rewardAni.transform, 0.3f,
			new TweenParms()
			.Prop("localScale", new Vector3(1f, 1f, 1f))
			.Ease(EaseType.EaseOutBack)));

		sequence.Play();
	}

	private void OnClickGet(tk2dUIItem item)
	{
		BMSoundHelper.Play("common_btn");
		
		AnimationReward();
	}

	private void OnClickOK(tk2dUIItem item)
	{
		BMSoundHelper.Play("common_btn");
		
		Scene.ClosePopup("SevenDaysPopup");
	}
}
