/*
 * Drives the in-game menu popup. On entry it picks which option buttons to show for the current
 * scene, stacks the visible ones on the menu button and tweens them out to the right. On close it
 * tweens them back, then asks the scene to close the popup. ActiveButton rebuilds activeItems from
 * whichever items are active, and both animations index that list, so it must run after the
 * scene-specific SetActive calls. The bottom bar is repositioned on entry and on every wallet
 * change, through a callback added on entry and removed on leave.
 */
using PriveLio;
using PriveLio.Context;
using PriveLio.Diagnostics;
using PriveLio.Store;
using Common.Constants;
using Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	public GameObject bottomUI;

	public GameObject bg;
	public GameObject menu;
	public GameObject bgm;
	public GameObject sfx;
	public GameObject notice;
	public GameObject feedback;
	public GameObject gamecenter;
	public GameObject colorBlind;
	public GameObject exit;

	public tk2dSprite bgmIcon;
	public tk2dSprite sfxIcon;
	public tk2dSprite noticeIcon;
	public tk2dSprite gamecenterIcon;
	public tk2dSprite colorBlindIcon;

	/// <summary>
	/// Holds the buttons in a fixed order. It is filled on the first InitButton call, and this
	/// order decides each button's slot in the fan-out.
	/// </summary>
	private List<GameObject> items = new List<GameObject>();
	/// <summary>
	/// Holds the subset of items shown this opening, rebuilt by ActiveButton and read by both
	/// animation coroutines.
	/// </summary>
	private List<GameObject> activeItems = new List<GameObject>();

	private string sceneName;
	/// <summary>
	/// Update closes the popup only when isClose (set by Close) and didEnterPopup (set by
	/// OnDidEnterPopup) are both true, so a close requested during the enter transition waits until
	/// it ends.
	/// </summary>
	private bool isClose;
	private bool didEnterPopup = false;

    private void Awake()
	{
		bottomUI.transform.localScale = Vector3.one * Coordinate.ratio;
	}

	public void DoDataExchange()
	{
	}

	private void InitButton()
	{
		// The list is built once; later openings reuse it.
		if (items.Count == 0)
		{
			items = new List<GameObject>();
			items.Add(bgm);
			items.Add(sfx);
			items.Add(notice);
			items.Add(feedback);
			items.Add(gamecenter);
			items.Add(colorBlind);
			items.Add(exit);
		}

		// bgm and sfx are never hidden here, so they show in every scene. The other five start
		// hidden and OnEnterPopup re-enables them per scene.
		notice.gameObject.SetActive(false);
		feedback.gameObject.SetActive(false);
		gamecenter.gameObject.SetActive(false);
		colorBlind.gameObject.SetActive(false);
		exit.gameObject.SetActive(false);
	}

    private void SetBottomUI()
    {
        // With UncleBill.IsRich the bar sits at a fixed height of 0.5. Otherwise it is lifted by
        // the banner's pixel height converted to world length.
        if (UncleBill.IsRich)
        {
            bottomUI.transform.localPosition = new Vector3(0f, 0.5f, -10f);
        }
        else
        {
            int bannerHeight = AdManagerV3.GetBannerHeightInPixel();
            float worldLength = BMTool.ConvertPixelToWorldLength(Camera.main, bannerHeight);

            bottomUI.transform.localPosition = new Vector3(0f, worldLength, -10f);
        }
    }

	private void ActiveButton()
	{
		activeItems.Clear();

		for (int i = 0, count = items.Count; i < count; ++i)
		{
			if (items[i].activeSelf)
			{
				activeItems.Add(items[i]);
			}
		}

		for (int i = 0, count = activeItems.Count; i < count; ++i)
		{
			// Parks each visible button on the menu button, offset i+1 units along z; for example,
			// the third visible button starts at the menu position plus (0,0,3).
			activeItems[i].transform.localPosition = menu.transform.localPosition + (Vector3.forward * (1 * (i + 1)));
		}
	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("common_btn");

		// Cached because the exit and BGM handlers branch on it later.
		sceneName = Scene.CurrentScene().name;
		bg.SetActive(true);

		InitButton();
		SetBottomUI();

		// PlayScene shows bgm, sfx, colorBlind and exit; PackageScene and LevelScene show bgm,
		// sfx, notice, feedback and exit; MainScene shows bgm, sfx, notice and feedback; any other
		// scene shows only bgm and sfx. gamecenter is not activated here.
		if (sceneName.Equals("PlayScene"))
		{
			colorBlind.gameObject.SetActive(true);
			exit.gameObject.SetActive(true);
		}
		else if (sceneName.Equals("PackageScene") || sceneName.Equals("LevelScene"))
		{
			notice.gameObject.SetActive(true);
			feedback.gameObject.SetActive(true);
			exit.gameObject.SetActive(true);
		}
		else if (sceneName.Equals("MainScene"))
		{
			notice.gameObject.SetActive(true);
			feedback.gameObject.SetActive(true);
		}

		SetSprite();
		ActiveButton();
		StartCoroutine(CoBtnOpenAnimation());

		isClose = false;
		// Clearing the flags stops a close request left from an earlier opening from firing at
		// once.
		didEnterPopup = false;

        // Added on every entry and removed in OnLeavePopup, so enter and leave must pair or the
        // handler is added twice.
        Wallet.itemChangedCallback += OnChangedItem;
	}

	public void OnDidEnterPopup()
	{
		didEnterPopup = true;
	}

	public void OnLeavePopup()
	{
        Wallet.itemChangedCallback -= OnChangedItem;
    }

    private void OnChangedItem(InventoryItem item, int count)
    {
        SetBottomUI();
    }

	private IEnumerator CoBtnOpenAnimation()
	{
		curtain.SetActive(true);

		for (int i = 0; i < activeItems.Count; ++i)
		{
			// Target is the parked position plus (i+1)×1.67 on x, plus 0.12. Slot 0 moves 1.79
			// right; slot 2 moves 3×1.67+0.12 = 5.13.
			Vector3 pos = activeItems[i].transform.localPosition + (Vector3.right * (i + 1) * 1.67f);
			pos.x += 0.12f;

			Holoville.HOTween.HOTween.To(activeItems[i].transform, 1 / 5.0f,
				new Holoville.HOTween.TweenParms()
				.Prop("localPosition", pos));
		}

		// The wait equals the 1/5 s tween duration, so the curtain goes off as the buttons land.
		yield return new WaitForSeconds(0.2f);

		curtain.SetActive(false);
	}

	private IEnumerator CoBtnCloseAnimation(System.Action end)
	{
		curtain.SetActive(true);

		for (int i = 0; i < activeItems.Count; ++i)
		{
			// Returns each button to the same stacked position ActiveButton gave it.
			Holoville.HOTween.HOTween.To(activeItems[i].transform, 1 / 5.0f,
				new Holoville.HOTween.TweenParms()
				.Prop("localPosition", menu.transform.localPosition + (Vector3.forward * (i + 1))));
		}

		yield return new WaitForSeconds(0.2f);

		// The callback runs after the tweens finish and before the curtain is disabled.
		if (end != null)
		{
			end();
		}

		curtain.SetActive(false);
	}

	private void OnClickSettingBgm()
	{
		BMSoundHelper.Play("common_btn");

		BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;

		// Turning music on restarts it: PlaySceneHandler.SetBGM in PlayScene, the main theme
		// elsewhere. Turning it off only flips the flag here.
		if (BMSoundHelper.EnableBGM)
		{
			if (sceneName.Equals("PlayScene"))
			{
				PlaySceneHandler.SetBGM();
			}
			else
			{
				BMSoundHelper.PlayBGM("bg_mainTheme");
			}
		}

		SetSprite();
	}

	private void OnClickSettingSfx()
	{
		BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;

		BMSoundHelper.Play("common_btn");
		SetSprite();
	}

	private void OnClickSettingNotice()
	{
		BMSoundHelper.Play("common_btn");

		// The setting is saved first; then the new value drives registration. On registers the
		// alarm and enables remote notifications; off unregisters all and disables remote.
		DataContainer.Data.options.record.isNotice = !DataContainer.Data.options.record.isNotice;
		DataContainer.Data.options.SaveContext();

		if (DataContainer.Data.options.record.isNotice)
		{
			Notification.RegisterAlarm();
			RemoteNotification.SetRemote(true);
		}
		else
		{
			Notification.AllUnRegister();
			RemoteNotification.SetRemote(false);
		}

		SetSprite();
	}

	private void OnClickFeedBack()
	{
		BMSoundHelper.Play("common_btn");

		BMCommon.Share.SendFeedback();
		OnClickClose();
	}

	private void OnClickBlindMode(tk2dUIItem item)
	{
		BMSoundHelper.Play("common_btn");

		// The flipped flag is saved before the menu closes; PlaySceneHandler then applies it
		// through SetBlindMode.
		DataContainer.Data.options.record.isBlindMode = !DataContainer.Data.options.record.isBlindMode;
		DataContainer.Data.options.SaveContext();

		SetSprite();
		OnClickClose();

		Scene.SendMessage<PlaySceneHandler>("SetBlindMode");
	}

	private void OnClickExit()
	{
		BMSoundHelper.Play("common_btn");
		// Exit moves one scene up: Play to Level, Level to Package, Package to Main. In any other
		// scene nothing changes and the popup stays open.
		bg.SetActive(false);

		if (sceneName.Equals("PlayScene"))
		{
			DWATTHelper.endStageEvent(false, -1);
			Scene.ChangeTo("LevelScene");
			OnClickClose();
		}
		else if (sceneName.Equals("LevelScene"))
		{
			Scene.ChangeTo("PackageScene", false);
			OnClickClose();
		}
		else if (sceneName.Equals("PackageScene"))
		{
			Scene.ChangeTo("MainScene");
			OnClickClose();
		}
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_btn");

		// The popup is closed only after the 0.2 s close animation, from inside its callback.
		StartCoroutine(CoBtnCloseAnimation(()=> Scene.ClosePopup("MenuPopup")));
	}

	private void OnClickAchievement()
	{
	}

	private void SetSprite()
	{
		// gamecenterIcon is not updated here.
		bgmIcon.spriteName = BMSoundHelper.EnableBGM ? "icon_bgm_on" : "icon_bgm_off";
		sfxIcon.spriteName = BMSoundHelper.EnableSFX ? "icon_sfx_on" : "icon_sfx_off";
		noticeIcon.spriteName = DataContainer.Data.options.record.isNotice ? "icon_noti_on" : "icon_noti_off";
		colorBlindIcon.spriteName = DataContainer.Data.options.record.isBlindMode ? "icon_colorblind_on" : "icon_colorblind_off";
	}

	private void OnEscape()
	{
		BMSoundHelper.Play("common_btn");

		OnClickClose();
	}

	/// <summary>
	/// Only records the request; Update performs the close.
	/// </summary>
	public void Close()
	{
		isClose = true;
	}

	private void Update()
	{
		if (didEnterPopup && isClose)
		{
			// Cleared first so Update issues the close once.
			isClose = false;
			Scene.ClosePopup("MenuPopup");
		}
	}
}
