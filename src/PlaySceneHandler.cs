/*
 * Runs one play session of a bubble-shooting level. On entering, it hooks GameManager events and
 * wallet changes, picks background art and music from the package number, lays out the UI, and
 * loads the level behind a ready popup that leads into tutorials and item unlocks. Clear and fail
 * events save progress and chain result popups, which route to a retry, the next level or the
 * level scene. Item buttons either apply an item through GameManager or pause play and open a
 * store popup, resuming when it closes. The static tutorial and bgSpriteName fields are shared
 * with the static SetBGM.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using PriveLio;
using PriveLio.Store;
using System.Collections.Generic;
using PriveLio.Diagnostics;


public class PlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField] private Camera cam;
	
	[SerializeField]
	private GameObject curtain;
	
	public GameManager	gameManager;
	public GameObject	topUI;
	public GameObject	bottomUI;
	public GameObject	bubbleRoot;
	public GameObject 	scoreProgress;
	public GameObject	rightPlane;
	public GameObject	leftPlane;
	public GameObject	objShooter;
	
	public PlayItem[] 	items;
	public GameObject[]	itemSelectEffects;

	public Renderer	topBG;
	public tk2dSprite	bg;
	public tk2dSprite 	ground;
	public tk2dSprite 	bgObj;
	
	public GameObject	bgObjCheesemoon;
	public GameObject	bgObjTerra;
	public GameObject	bgObjCampIsland;
	
	public PuddingAnimation 	warning;

	public GameObject tutoWarningPos;
	
	public Mission	mission;

	/// <summary>
	/// Holds the result of the latest TutorialInfo lookup in ShowTutorial, and is overwritten with
	/// null when no tutorial matches.
	/// </summary>
	public static TutorialInfo.Tutorial	tutorial;
	
	/// <summary>
	/// Sky sprite name chosen in SetBG; the static SetBGM reads it to pick a theme, so SetBG has to
	/// run before SetBGM.
	/// </summary>
	public static string bgSpriteName;
	
	/// <summary>
	/// Lets the attack tutorial (package 1, level 4, step 2) appear once per level load; LoadLevel
	/// sets it and the first warning clears it.
	/// </summary>
	private bool	isAvailableAttackTutorial;
	private tk2dCamera	tk2dCam;
	private Data.Level 	currentLevel;
	/// <summary>
	/// While true, ShowTutorial returns without showing anything; it is set on leaving and while
	/// the quit popup is open.
	/// </summary>
	private bool		isLeaveScene;
	private int		cheatCount;
	
	/// <summary>
	/// param must be a Data.Level, or the cast throws.
	/// </summary>
	public void OnEnterScene (object param)
	{
		Scene.ShowOverlay("BottomOverlay");
		
		currentLevel = (Data.Level)param;
		
		// Every handler added here is removed in OnLeaveScene; entering twice without leaving
		// would run each handler twice.
		gameManager.onGameReady 	+= OnGameReady;
		gameManager.onGameClear		+= OnGameClear;
		gameManager.onGameFail		+= OnGameFail;
		gameManager.onAttackWarning += OnAttackWarning;
		
		scoreProgress.SetActive(true);
		ResetItemSelectEffect();
		
		// Runs before LoadLevel because LoadLevel calls SetBGM, which needs the bgSpriteName set
		// here.
		SetBG();
		
		Wallet.itemChangedCallback += OnChangedItem;
		
		LoadLevel();
		
		isLeaveScene = false;
		
		SetBottomUI();
	}
	
	public void OnLeaveScene()
	{
		isLeaveScene = true;
		Scene.CloseOverlay("BottomOverlay");
		
		Wallet.itemChangedCallback -= OnChangedItem;
		
		gameManager.onGameReady 	-= OnGameReady;
		gameManager.onGameClear		-= OnGameClear;
		gameManager.onGameFail		-= OnGameFail;
		gameManager.onAttackWarning -= OnAttackWarning;
		
		Abandon();
		
		// Fades the level music out, then, if BGM is enabled, starts the main theme 0.05 quieter
		// than Director.volumeBGM.
		BMSoundHelper.StopBGM(0, false, 0.5f);		
		if( BMSoundHelper.EnableBGM )
		{
			BMSoundHelper.VolumeBGM = Director.volumeBGM - 0.05f;
			BMSoundHelper.PlayBGM("bg_mainTheme", 0, true, true);
			BMSound.Instance.SetVolumeBGM(Director.volumeBGM - 0.05f);
		}
		
		if( Scene.IsPopupOpen("TutorialPopup") )
		{
			Scene.ClosePopup("TutorialPopup");
		}
	}
	
	public void DoDataExchange ()
	{
	}
	
	/// <summary>
	/// When UncleBill.IsRich is true, the bottom UI sits at a fixed height of 0.5; otherwise it is
	/// raised by the banner ad height, converted from pixels to world length through the main
	/// camera.
	/// </summary>
	private void SetBottomUI()
	{
		if( UncleBill.IsRich )
		{
			bottomUI.transform.localPosition = new Vector3(0f, 0.5f, -5f);
		}
		else
		{
			int bannerHeightInPixelsForBody = AdManagerV3.GetBannerHeightInPixel();
			float bannerSize = BMTool.ConvertPixelToWorldLength(Camera.main, bannerHeightInPixelsForBody);

			bottomUI.transform.localPosition = new Vector3(0f, bannerSize, -5f);
		}
	}
	
	private void OnClickClear()
	{
	}
	
	/// <summary>
	/// Scales the top UI, bottom UI and bubble root by Coordinate.ratio, then places the game
	/// manager half the tk2d camera's screen-extents height below its parent origin.
	/// </summary>
	private void Awake()
	{
		scoreProgress.SetActive(false);
		
		tk2dCam = cam.GetComponent< tk2dCamera >();
		topUI.transform.localScale 	= Vector3.one * Coordinate.ratio;
		bottomUI.transform.localScale = Vector3.one * Coordinate.ratio;
		bubbleRoot.transform.localScale	= Vector3.one * Coordinate.ratio;

		bubbleRoot.transform.localPosition = new Vector3(0f, 0f, 0f);		
		gameManager.transform.localPosition = new Vector3(0f, -tk2dCam.ScreenExtents.height * 0.5f, 0f);

		// The bubble root's y becomes topBG.y minus topPlane.y minus 1.54 times ratio; with ratio
		// 1, topBG at 5 and topPlane at 2, that gives 1.46.
		float fCorrection = (1.54f * Coordinate.ratio);		
		fCorrection = topBG.transform.position.y - gameManager.topPlane.transform.position.y - fCorrection;
		
		bubbleRoot.transform.localPosition = new Vector3(0f, fCorrection, 0f);
		// The ground drops by 5 for each unit that ratio falls short of 1; a ratio of 0.9 gives a
		// y of -0.6.
		ground.transform.localPosition = new Vector3(0f, -0.1f - (5 * (1 - Coordinate.ratio)), 1f);
	}
	
	/// <summary>
	/// A wallet change can alter item counts, so the bottom UI and the item buttons are refreshed,
	/// without the init flag.
	/// </summary>
	private void OnChangedItem(InventoryItem item, int count)
	{
		SetBottomUI();
		SetItems(false);
	}
	
	/// <summary>
	/// Returns every pooled bubble and effect still in use. It runs when the game is ready and when
	/// leaving, so leftovers from an earlier round are cleared.
	/// </summary>
	private void Abandon()
	{
		var bubbles = BMPool.GetUsingItems("Bubble");
		for(int i = 0, count = bubbles.Count; i < count; i++)
		{
			BMPool.Abandon(bubbles[i]);
		}

		var effects = BMPool.GetUsingItems("Effect");
		for(int i = 0, count = effects.Count; i < count; i++)
		{
			BMPool.Abandon(effects[i]);
		}
	}
	
	public void SetBlindMode()
	{
		GameUtils.GM.SetBlindMode();
		
		mission.SetBlindMode();
	}
	
	private void OnClickMenu(tk2dUIItem item)
	{
		OnEscape();
	}

	/// <summary>
	/// param[0] is the item type boxed as an int or as BUBBLE_ITEM, and param[1] is a bool; any
	/// other boxed type makes the unboxing throw.
	/// </summary>
	public void OnSelectItem (object[] param)
	{
		OnSelectItem((BUBBLE_ITEM)(int)param[0], (bool)param[1]);
	}
	
	/// <summary>
	/// Slot 0 is the super guide, 1 the rainbow and 2 the bomb, the same order items[] follows in
	/// ShowTutorial; other types change nothing.
	/// </summary>
	private void OnSelectItem (BUBBLE_ITEM type, bool active)
	{
		switch(type)
		{
		case BUBBLE_ITEM.SUPERGUIDE:
			itemSelectEffects[0].SetActive(active);
			break;
		case BUBBLE_ITEM.RAINBOW:
			itemSelectEffects[1].SetActive(active);
			break;
		case BUBBLE_ITEM.BOMB:
			itemSelectEffects[2].SetActive(active);
			break;
		}
	}
	
	public void ResetItemSelectEffect()
	{
		for(int i = 0, count = itemSelectEffects.Length; i < count; i++)
			itemSelectEffects[i].SetActive(false);
	}

	public void UseItem (string itemName)
	{
		Wallet.Use(itemName, 1);
		
		SendLog(itemName);
	}
	
	/// <summary>
	/// Clears the highlights first, then ignores the click once the game is OVER or the button is
	/// inactive. Choosing a different item type resets the item held by GameManager.
	/// </summary>
	private void OnClickItem(tk2dUIItem item)
	{
		ResetItemSelectEffect();
		
		if( gameManager.State == GAMESTATE.OVER )
			return;
		
		var itemHandler = item.GetComponent<PlayItem>();
		
		if( !itemHandler.isActive )
			return;
		
		if( gameManager.itemType != itemHandler.type )
			gameManager.ResetItem();
		
		switch(itemHandler.type)
		{
		case BUBBLE_ITEM.SUPERGUIDE:
			BMSoundHelper.Play("item_selectGuide");
			
			if( itemHandler.count < 1 )
			{
				// With no stock, play pauses and the store popup opens; when it closes, play
				// resumes, and a true result applies the item at once.
				gameManager.State = GAMESTATE.PAUSE;
				Scene.ShowPopup("ItemStorePopup", BUBBLE_ITEM.SUPERGUIDE, delegate(object close) {
					gameManager.State = GAMESTATE.PLAY;
					
					if( (bool)close == true )
						gameManager.UseSuperguideItem();
					return;
				});
			}
			else
				gameManager.UseSuperguideItem();
			break;
		case BUBBLE_ITEM.RAINBOW:
			BMSoundHelper.Play("item_selectRainbow");
			
			if( itemHandler.count < 1 )
			{
				gameManager.State = GAMESTATE.PAUSE;
				Scene.ShowPopup("ItemStorePopup", BUBBLE_ITEM.RAINBOW, delegate(object close) {
					gameManager.State = GAMESTATE.PLAY;
					
					if( (bool)close == true )
						gameManager.UseRainbowItem();
				});
				return;
			}
			gameManager.UseRainbowItem();
			break;
		case BUBBLE_ITEM.BOMB:
			BMSoundHelper.Play("item_selectBomb");
			
			if( itemHandler.count < 1 )
			{
				gameManager.State = GAMESTATE.PAUSE;
				Scene.ShowPopup("ItemStorePopup", BUBBLE_ITEM.BOMB, delegate(object close) {
					gameManager.State = GAMESTATE.PLAY;
					
					if( (bool)close == true )
						gameManager.UseBombItem();
				});
				return;
			}
			gameManager.UseBombItem();
			break;
		}		
	}

	private void LoadLevel()
	{
		// Also used for retry and next level, so per-attempt state is reset here. The stage name
		// uses 1-based numbers: package num 0 and level num 2 give "Planet1_3".
		cheatCount = 0;
		
		string name = string.Format("Planet{0}_{1}", DataContainer<Data.Root>.Data.currentPackage.num + 1, currentLevel.num + 1);
		DWATTHelper.startStageEvent(name.Replace(" ", string.Empty));
		
		SetItems(true);
		
		warning.enabled = false;
		warning.gameObject.SetActive(false);

		isAvailableAttackTutorial = true;
		
		gameManager.LoadLevel(currentLevel);
		SetBGM();

		// After the ready popup closes, step 1 of this stage's tutorial is shown, then the item
		// unlocks are checked.
		Scene.ShowPopup("ReadyRibbonPopup", currentLevel, delegate (object close) {
			ShowTutorial(DataContainer<Data.Root>.Data.currentPackage.num + 1, currentLevel.num + 1, 1);
			ShowUnlockedItemPopupAsPossible();
		});
	}	

	/// <summary>
	/// Expects three ints: package, level and step, all 1-based.
	/// </summary>
	private void ShowTutorial (object[] param)
	{
		Debugger.Assert(param.Length == 3, "ShowTutorial param is error");
		
		ShowTutorial((int)param[0], (int)param[1], (int)param[2]);		
	}
	
	/// <summary>
	/// Package 1, levels 1 and 2, step 1 use HowToPlayPopup pages 1 and 2 instead of a
	/// TutorialPopup. Otherwise, a matching tutorial is queued with arrow targets, and play resumes
	/// on close, except for package 1, level 4, step 1, where closing it switches the bubble
	/// instead. With no match, play resumes at once.
	/// </summary>
	public void ShowTutorial(int _package, int _level, int _step)
	{
		if( gameManager.State == GAMESTATE.OVER || isLeaveScene)
			return;
		
		if(_package == 1 && _level == 1 && _step == 1)
		{
			Scene.ShowPopup("HowToPlayPopup", 1, delegate(object close) {
				gameManager.State = GAMESTATE.PLAY;
			});
			return;
		}
		else if(_package == 1 && _level == 2 && _step == 1)
		{
			Scene.ShowPopup("HowToPlayPopup", 2, delegate(object close) {
				gameManager.State = GAMESTATE.PLAY;
			});
			return;
		}
		
		tutorial = TutorialInfo.GetTutorial(_package, _level, _step);

		if (tutorial != null)
		{
			if( tutorial.isShowBg )
				gameManager.State = GAMESTATE.PENDING;
			else
				gameManager.State = GAMESTATE.PLAY;
			
			List<GameObject> arrowObject = new List<GameObject>();
			
			// arrowType is compared case-sensitively; an unknown type leaves the arrow list empty.
			if(tutorial.arrowType.Equals("point"))
			{
				arrowObject = GetBubbleGameObjectFromGrid(tutorial.point);
			}
			else if(tutorial.arrowType.Equals("mission"))
			{
				arrowObject.Add(mission.gameObject);
			}
			else if(tutorial.arrowType.Equals("warning"))
			{
				arrowObject.Add(tutoWarningPos);
			}
			else if(tutorial.arrowType.Equals("shooter"))
			{
				arrowObject.Add(objShooter);
			}
			else if(tutorial.arrowType.Equals("SuperGuide"))
			{
				arrowObject.Add(items[0].gameObject);
			}
			else if(tutorial.arrowType.Equals("Rainbow"))
			{
				arrowObject.Add(items[1].gameObject);
			}
			else if(tutorial.arrowType.Equals("Bomb"))
			{
				arrowObject.Add(items[2].gameObject);
			}
			
			var	param = new object[] { tutorial, cam, arrowObject};
			gameManager.State = GAMESTATE.PAUSE;
			Scene.QueuePopup("TutorialPopup", param, delegate(object isOk)
			{
				if(_package == 1 && _level == 4 && _step == 1)
				{
					OnClickChangeBubble();
				}
				else
				{
					gameManager.State = GAMESTATE.PLAY;
				}
			});
		}
		else
		{
			gameManager.State = GAMESTATE.PLAY;
		}
	}	
	
	/// <summary>
	/// Grid points with no bubble are skipped, so the list can be shorter than points.
	/// </summary>
	private List<GameObject> GetBubbleGameObjectFromGrid(Point[] points)
	{
		List<GameObject> listObject = new List<GameObject>();
		
		for(int i = 0, count = points.Length; i < count; i++)
		{
			Bubble bubble = gameManager.grid.GetBubble(points[i]);
			if(bubble != null)
			{
				listObject.Add(bubble.gameObject);
			}				
		}		
		
		return listObject;
	}
	
	/// <summary>
	/// Only in package 1: returns the slot whose unlock level (10, 11 or 12) is the current level
	/// and whose record flag is still false, or -1 otherwise. At most one level matches.
	/// </summary>
	private int GetUnlockItemNumber()
	{
		var package = DataContainer<Data.Root>.Data.currentPackage.num + 1;
		
		if ( package != 1 ) return -1;
		
		var	level = currentLevel.num + 1;		
		
		var	number = -1;
		if(!DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockSuperGuide && level == 10)
			number = 0;
		if(!DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockRainbow && level == 11)
			number = 1;		
		if(!DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockBomb && level == 12)
			number = 2;	
		
		return number;
	}
	
	/// <summary>
	/// Sets each unlock flag once the level number reaches its threshold, in any package. Entering
	/// level 11 for the first time sets both the SuperGuide and Rainbow flags.
	/// </summary>
	private void ShowUnlockedItemPopupAsPossible()
	{
		int package = DataContainer<Data.Root>.Data.currentPackage.num + 1;
		int level 	= currentLevel.num + 1;
		bool enableToSave = true;
		
		if (!DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockSuperGuide && package >= 1 && level >= 10)
		{
			DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockSuperGuide = true;			
			enableToSave = true;
		}
		
		if (!DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockRainbow && package >= 1 && level >= 11)
		{
			DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockRainbow = true;			
			enableToSave = true;
		}
		
		if (!DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockBomb && package >= 1 && level >= 12)
		{
			DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockBomb = true;			
			enableToSave = true;
		}
		
		if (enableToSave)
			DataContainer<Data.Root>.Data.tutorialdata.SaveContext();
		
		SetItems(true);
	}
	
	/// <summary>
	/// Types other than the three items report false.
	/// </summary>
	private bool IsUnlockItem(BUBBLE_ITEM item)
	{
		bool isUnlock = false;
		
		switch(item)
		{
		case BUBBLE_ITEM.SUPERGUIDE:
			isUnlock = DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockSuperGuide;
			break;
		case BUBBLE_ITEM.RAINBOW:
			isUnlock = DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockRainbow;
			break;
		case BUBBLE_ITEM.BOMB:
			isUnlock = DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockBomb;
			break;
		}
		
		return isUnlock;
	}
	
	/// <summary>
	/// The slot from GetUnlockItemNumber is always passed true, so its button is on during its
	/// unlock level; the other slots follow their record flags.
	/// </summary>
	private void SetItems(bool init = false)
	{
		var number = GetUnlockItemNumber();
		for(int i = 0, count = items.Length; i < count; i++)
		{
			if(i == number)
				items[i].SetData(true, init);
			else
				items[i].SetData(IsUnlockItem(items[i].type), init);			
		}
	}
	
	/// <summary>
	/// items[0] is the super guide slot.
	/// </summary>
	public void DisableSuperGuide()
	{
		items[0].SetActive(false);
	}	
	
	private void OnGameReady()
	{
		Abandon();
	}

	/// <summary>
	/// The popup values are built before SaveData, so prevStarCount and isBestScore are compared
	/// with the record before it is updated; isBestScore needs a strictly higher score.
	/// </summary>
	private void OnGameClear(int starCount)
	{
		BMSoundHelper.StopBGM(0, false, 0.5f);		
		
		var score = GameUtils.GM.Score;
		
		var param = new Dictionary<string, object>();
		param["stage"] 		= currentLevel.num + 1;
		param["prevStarCount"] = currentLevel.record.starCount;
		param["curStarCount"] = starCount;
		param["score"] 		= score;
		param["isBestScore"] 	= false;
		param["isBestScore"] 	= currentLevel.record.bestScore < score;
		
		SaveData(starCount, score);
		
		DWATTHelper.endStageEvent(true, starCount);
		
		BMSoundHelper.Play("clear_popup", false, 1f);
		// The clear popup is queued only after the ribbon popup closes; its result arrives as an
		// int and is cast to RESULT.
		Scene.ShowPopup("ClearRibbonPopup", null, delegate (object close) {
			Scene.QueuePopup("ClearPopup", param, delegate(object result) {
				OnCloseClearPopup((ClearPopupHandler.RESULT)(int)result);
			});
		});
	}
	
	/// <summary>
	/// Keeps the higher of the stored and new values: a stored 2 stars with a new 1 star stays at
	/// 2. It then unlocks the next level, or, after the last level, marks the package clear and
	/// unlocks the next package.
	/// </summary>
	private void SaveData(int starCount, int score)
	{
		currentLevel.record.isClear 	= true;
		currentLevel.record.starCount 	= currentLevel.record.starCount < starCount ? starCount : currentLevel.record.starCount;
		currentLevel.record.bestScore  	= currentLevel.record.bestScore < score ? score : currentLevel.record.bestScore;
		currentLevel.SaveContext();
		
		var nextlevel = GetNextLevel(DataContainer<Data.Root>.Data.currentPackage, currentLevel);
		if( nextlevel != null )
		{
			nextlevel.record.isLock = false;
			nextlevel.SaveContext();
		}
		else
		{
			DataContainer<Data.Root>.Data.currentPackage.record.isClear = true;
			DataContainer<Data.Root>.Data.currentPackage.SaveContext();
			
			var nextPackage = GetNextPackage(DataContainer<Data.Root>.Data.currentPackage);
			if( nextPackage != null )
			{
				nextPackage.record.isLock = false;
				nextPackage.SaveContext();
			}
		}
	}
	
	/// <summary>
	/// Handles both clear and fail popups. NEXT updates the shared current level and this handler's
	/// level before reloading; at the end of the package it goes to the level scene.
	/// </summary>
	private void OnCloseClearPopup(ClearPopupHandler.RESULT result)
	{
		switch( result )
		{
		case ClearPopupHandler.RESULT.CLOSE:
			ChangeTo("LevelScene", null);
			break;
		case ClearPopupHandler.RESULT.RETRY:
			LoadLevel();
			break;
		case ClearPopupHandler.RESULT.NEXT:
			var nextLevel = GetNextLevel(DataContainer<Data.Root>.Data.currentPackage, currentLevel);
			if( nextLevel != null )
			{
				DataContainer<Data.Root>.Data.currentLevel = nextLevel;
				currentLevel = nextLevel;
				LoadLevel();
			}
			else
			{
				ChangeTo("LevelScene", null);
			}
			break;
		}
	}

	/// <summary>
	/// Continuing adds 10 moves, resumes play and restarts the level music. Declining ends the
	/// stage event and shows the fail popup, whose result is handled like a clear-popup result.
	/// </summary>
	private void OnGameFail()
	{
		BMSoundHelper.StopBGM(0, false, 0.5f);		
		BMSoundHelper.Play("fail_continue", false, 1f);
		Scene.QueuePopup("ContinuePopup", null, delegate(object isContinue) {						
			
			if( (bool)isContinue )
			{
				SendLog("continue");

				gameManager.AddMove(10);
				gameManager.State = GAMESTATE.PLAY;
				
				SetBGM();
			}
			else
			{
				BMSoundHelper.Play("fail_popup", false, 1f);
				
				DWATTHelper.endStageEvent(false, -1);
				Scene.QueuePopup("FailPopup", null, delegate(object result) {
					
					OnCloseClearPopup((ClearPopupHandler.RESULT)(int)result);
					
				});
			}
		});
	}

	/// <summary>
	/// The tutorial fires only for package num 0 and level num 3, once per load. The coroutine is
	/// started by name, so the StopCoroutine by name below can stop it.
	/// </summary>
	private void OnAttackWarning(bool isActive)
	{
		warning.enabled = false;
		
		if( isActive )
		{
			if (currentLevel.num == 3 && DataContainer<Data.Root>.Data.currentPackage.num == 0 && isAvailableAttackTutorial)
			{
				isAvailableAttackTutorial = false;
				
				ShowTutorial(1,4,2);
			}
			
			BMSoundHelper.Play("play_warning", false, 1f);
			warning.gameObject.SetActive(true);
			StartCoroutine("CoAttackWarning");
		}
		else
		{
			StopCoroutine("CoAttackWarning");
			warning.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Grows the warning from 0.01 to full scale over 0.15 s, then enables its animation.
	/// </summary>
	private IEnumerator CoAttackWarning()
	{
		warning.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		HOTween.To(warning.transform, 0.15f, "localScale", Vector3.one);
		
		yield return new WaitForSeconds(0.15f);
		
		warning.enabled = true;
	}
	
	/// <summary>
	/// level.num is used as the index into package.levels; returns null for the last level.
	/// </summary>
	public Data.Level GetNextLevel(Data.Package package, Data.Level level)
	{
		if( level.num < package.levels.Length - 1 )
		{
			return package.levels[level.num + 1];
		}
		return null;
	}
	
	/// <summary>
	/// Same rule for packages: package.num indexes packages, and the last one gives null.
	/// </summary>
	public Data.Package GetNextPackage(Data.Package package)
	{
		if( package.num < DataContainer<Data.Root>.Data.packages.Length - 1 )
			return DataContainer<Data.Root>.Data.packages[package.num + 1];
		return null;
	}
	
	private void OnApplicationPause(bool isPause)
	{
	}
	
	/// <summary>
	/// Ignored once the game is OVER. With a score above 0, it pauses and asks through QuitPopup;
	/// otherwise it leaves at once. On cancel, it resumes PLAY only if the game is still paused.
	/// </summary>
	private void OnEscape()
	{
		BMSoundHelper.Play("common_btn");
		
		if( gameManager.State == GAMESTATE.OVER )
			return;
		
		isLeaveScene = true;
		
		if( gameManager.Score > 0 )
		{
			gameManager.State = GAMESTATE.PAUSE;
			
			Scene.QueuePopup("QuitPopup", null, delegate(object close) {
				
				
				if( (bool)close )
				{
					DWATTHelper.endStageEvent(false, -1);
					ChangeTo("LevelScene", null);
				}
				else
				{
					isLeaveScene = false;
				}
				
				if( gameManager.State == GAMESTATE.PAUSE )
					gameManager.State = GAMESTATE.PLAY;
			});
		}
		else
		{
			DWATTHelper.endStageEvent(false, -1);
			ChangeTo("LevelScene", null);
		}
	}
	
	private void ChangeTo(string sceneName, object param)
	{
		Scene.ChangeTo("LevelScene", param);
	}
	
	/// <summary>
	/// Package nums 0 to 4 choose the sky, ground and prop; any other number keeps the package 0
	/// defaults. Package 4 hides bgObj and shows the camp island object instead.
	/// </summary>
	private void SetBG()
	{
		string sky 		= "bg_sky_green";
		string ground 	= "bg_ground_forest";
		string prop 	= "obj_carrot";

		bgObjCheesemoon.SetActive(false);
		bgObjTerra.SetActive(false);
		bgObjCampIsland.SetActive(false);
		
		bool isShowBgObj = true;
		
		int package = DataContainer<Data.Root>.Data.currentPackage.num;
		switch(package)
		{
		case 0:
			sky		= "bg_sky_green";
			ground	= "bg_ground_forest";
			prop	= "obj_carrot";
			break;
		case 1:
			sky		= "bg_sky_blue";
			ground	= "bg_ground_ice";
			prop	= "obj_icemountain";
			break;
		case 2:
			sky		= "bg_sky_violet";
			ground	= "bg_ground_earth";
			prop	= "obj_cheesemoon_fork";
			bgObjCheesemoon.SetActive(true);
			break;
		case 3:
			sky		= "bg_sky_green";
			ground	= "bg_ground_terra";
			prop	= "obj_terrarocky";
			bgObjTerra.SetActive(true);
			break;
		case 4:
			sky		= "bg_sky_blue";
			ground	= "bg_ground_earth";
			bgObjCampIsland.SetActive(true);
			isShowBgObj = false;
			break;
		}		
		
		bgSpriteName = sky;
		
		bg.spriteName 		= bgSpriteName;
		this.ground.spriteName 	= ground;
		
		if( isShowBgObj )
		{
			bgObj.gameObject.SetActive(true);
			bgObj.spriteName 	= prop;
		}
		else
		{
			bgObj.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// isDefeatDebby takes priority over the sky colour. A theme that is already playing is not
	/// restarted, so a retry keeps the music going.
	/// </summary>
	public static void SetBGM()
	{
		if( !BMSoundHelper.EnableBGM )
			return;
		
		var bgm = "bg_planetTheme";
		if( GameUtils.GM.CurrentLevel.isDefeatDebby )
			bgm = "bg_debbieTheme";
		else if( bgSpriteName.Equals("bg_sky_violet") )
			bgm = "bg_lonnieTheme";
		else if( bgSpriteName.Equals("bg_sky_green") )
			bgm = "bg_planetTheme";
		else if( bgSpriteName.Equals("bg_sky_blue") )
			bgm = "bg_iceTheme";
		
		if( !BMSoundHelper.IsPlaying(bgm) )
		{
			BMSoundHelper.VolumeBGM = Director.volumeBGM;
			BMSoundHelper.PlayBGM(bgm, 0, true, true);
			BMSound.Instance.SetVolumeBGM(Director.volumeBGM);
		}
	}
	
	/// <summary>
	/// Builds the same 1-based stage name as LoadLevel and logs it with the item name, or with
	/// "continue".
	/// </summary>
	private void SendLog(string itemName)
	{
		var stage = string.Format("Planet{0}_{1}", DataContainer<Data.Root>.Data.currentPackage.num + 1, currentLevel.num + 1);
		DWATTHelper.logEvent("Use_Item", new object[]{itemName, stage});
	}
	
	/// <summary>
	/// Sets the GameManager flag on press; the next handler clears it on release.
	/// </summary>
	private void OnClickDownChangeBubble()
	{
		gameManager.isDownChangeBubble = true;
	}
	
	private void OnClickUpChangeBubble()
	{
		gameManager.isDownChangeBubble = false;
	}
	
	/// <summary>
	/// Does nothing while an item is selected.
	/// </summary>
	private void OnClickChangeBubble()
	{
		if( gameManager.itemType != BUBBLE_ITEM.NONE )
			return;
		
		BMSoundHelper.Play("bubble_switch", false, 1f);
		gameManager.ChangeBubble();
	}
}
