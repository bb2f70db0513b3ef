/*
 * Renders one day slot of the seven-day reward strip. SetData maps the reward type to an icon
 * sprite and wallet item name, writes the count, then styles the slot as past, today or future by
 * comparing day with today. The gift box type uses a Spine box in place of the icon and forces the
 * reward to 80 coins. Later styling null-checks icon and box because a slot may lack either.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using Spine.Unity;

public class RewardItem : MonoBehaviour 
{
	[HideInInspector]
	public REWARD_ITEM_TYPE type;
	[HideInInspector]
	public int count;
	[HideInInspector]
	public string rewardItemName = string.Empty;

	public tk2dBaseSprite bg;
	public tk2dBaseSprite fg;
	public tk2dSprite icon;
	public tk2dSprite check;
	public tk2dSprite countRoot;
	
	public tk2dTextMesh countText;
	public tk2dTextMesh dayText;

	public SkeletonAnimation box;
	
	/// <summary>
	/// day and today are zero-based; isGained marks a day already collected.
	/// </summary>
	public void SetData(REWARD_ITEM_TYPE _type, int _count, int day, int today, bool isGained)
	{
		type = _type;
		count = _count;

		switch (type)
		{
			case REWARD_ITEM_TYPE.COIN:
				icon.gameObject.SetActive(true);
				icon.spriteName = "coin2";
				rewardItemName = "coin";
				break;
			case REWARD_ITEM_TYPE.RAINBOW:
				icon.gameObject.SetActive(true);
				icon.spriteName = "item_rainbow";
				rewardItemName = "rainbow";
				break;
			case REWARD_ITEM_TYPE.BOMB:
				icon.gameObject.SetActive(true);
				icon.spriteName = "item_bomb";
				rewardItemName = "bomb";
				break;
			case REWARD_ITEM_TYPE.SUPERGUIDE:
				icon.gameObject.SetActive(true);
				icon.spriteName = "item_superguide";
				rewardItemName = "superguide";
				break;
			case REWARD_ITEM_TYPE.GIFTBOX:
				if (icon != null) { icon.gameObject.SetActive(false); }
				box.gameObject.SetActive(true);

				box.state.SetAnimation(0, "ani_giftbox_idle", false);
				rewardItemName = "coin";
				// Overrides the count passed in.
				count = 80;
				break;
			default:
				// For an unknown type rewardItemName keeps whatever it held before.
				PriveLio.Diagnostics.Debugger.Assert(false, "SevenDaysPopup rewardItem is null");
				break;
		}

		// * 갯수를 표시한다
		countText.text = count.ToString(); 
		countText.Commit();

		// Past days get a half-alpha black overlay and a hidden count. Collected days show the
		// check and hide icon and box; missed days keep them visible.
		if (day < today)
		{
			bg.color = Color.white;

			fg.gameObject.SetActive(true);
			fg.color = new Color(0f, 0f, 0f, 0.5f);
			countRoot.gameObject.SetActive(false);
			
			if (isGained)
			{
				check.gameObject.SetActive(true);

				if (icon != null)
				{
					icon.gameObject.SetActive(false);
				}

				if (box != null)
				{
					box.gameObject.SetActive(false);
				}
			}
			else
			{
				check.gameObject.SetActive(false);

				if (icon != null)
				{
					icon.gameObject.SetActive(true);
				}

				if (box != null)
				{
					box.gameObject.SetActive(true);
				}
			}

			// The label is one-based: day 0 shows Day1.
			dayText.text = "Day" + (day + 1);
		}
		else if (day == today)
		{
			// Today is tinted (151,255,66)/255 with no overlay.
			bg.color = new Color(151.0f / 255, 1f, 66.0f / 255, 1f);
			fg.gameObject.SetActive(false);
			check.gameObject.SetActive(false);
			dayText.text = "Today";
			
			if (icon != null)
			{
				icon.gameObject.SetActive(true);
				icon.color = Color.white;
			}
			
			if (box != null)
			{
				box.gameObject.SetActive(true);
			}

			countRoot.gameObject.SetActive(true);
			countRoot.color = Color.white;
		}
		else
		{
			bg.color = Color.white;
			check.gameObject.SetActive(false);
			dayText.text = "Day" + (day + 1);

			// Future days dim the icon to half alpha. When a box exists that branch runs second,
			// so fg ends up active at half-white.
			if (icon != null)
			{
				fg.gameObject.SetActive(false);
				icon.gameObject.SetActive(true);
				icon.color = new Color(1, 1, 1, 0.5f);
			}

			if (box != null)
			{
				fg.gameObject.SetActive(true);
				fg.color = new Color(1, 1, 1, 0.5f);
				box.gameObject.SetActive(true);
			}

			countRoot.gameObject.SetActive(true);
			countRoot.color = new Color(1, 1, 1, 0.5f);
		}

		// A single Commit suffices since every branch sets dayText.text.
		dayText.Commit();
	}
}
