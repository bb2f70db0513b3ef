/*
 * Bootstraps the app from the Director singleton. Awake disables multitouch, initializes the
 * platform, sets Coordinate.ratio from the screen shape and caps simultaneous plays of some sound
 * clips. Start sets 60 fps, warms the bubble pool over several frames, unlocks packages from saved
 * progress, switches to MainScene, and runs or stops ads by UncleBill.IsRich. Item changes can
 * later turn ads off, and pausing or quitting re-registers local alarms through Notification.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using Data;
using PriveLio.Diagnostics;

public class Director : SingletonMonoBehaviour<Director>
{
	tk2dCamera  tk2dCam;

	public static float volumeBGM = 0.8f;
    
	protected override void Awake()
	{
		base.Awake();
        
		tk2dCam = Camera.main.GetComponent<tk2dCamera>();
		// When IsValid reports false, setup stops here, leaving input, platform and ratio
		// untouched.
		if (IsValid() == false)
			return;

		Input.multiTouchEnabled = false;

        Platform.Init();

		int bannerHeightPixel = AdManagerV3.GetBannerHeightInPixel();
		float bannerHeightWorld = Camera.main.ConvertPixelToWorldLength(bannerHeightPixel);

		float screenWidth = tk2dCam.ScreenExtents.width;
		// The banner height, converted to world units, is taken off the usable height.
		float screenHeight = tk2dCam.ScreenExtents.height - bannerHeightWorld;
		float nativeRatio = screenWidth / screenHeight;

		// Example: a usable area 6.4 wide and 12 high gives 0.533 and 0.64/0.533 = 1.2, clamped to
		// 1; 7.2 by 9.6 gives 0.75 and a ratio near 0.853.
		Coordinate.ratio = Mathf.Min(1f, 0.64f / nativeRatio);

		SetMaxChannelForClip();
	}

	void Start()
	{
		Application.targetFrameRate = 60;

		Scene.EnableAndroidEscapeEvent = true;

		StartCoroutine("CoWarmUpBubble");

		DataMigration();

		Scene.ChangeTo("MainScene");
		Handheld.StopActivityIndicator();

		Wallet.itemChangedCallback += OnChangedItem;

		if (PriveLio.Store.UncleBill.IsRich == false)
		{
			PriveLio.Context.AdManager.Run();
		}
		else
		{
			PriveLio.Context.AdManager.Stop();
			BannerAnchor.BannerActive = false;
		}
    }

	IEnumerator CoWarmUpBubble()
	{
		// One call per frame with counts 5, 10, up to 100, so the warm-up spreads over 20 frames.
		for(int i=0; i < 20; ++i)
		{
			BMPool.WarmUpItem("Bubble", 5 * (i+1));
			yield return null;                
		}
	}

	void SetMaxChannelForClip()
	{
		// reject duplicated channel
		BMSoundHelper.SetMaxChannelForClip("common_btn", 1);
		BMSoundHelper.SetMaxChannelForClip("bubble_pop03", 5);
		BMSoundHelper.SetMaxChannelForClip("bubble_attackFly", 3);
		BMSoundHelper.SetMaxChannelForClip("bubble_attack", 3);
		BMSoundHelper.SetMaxChannelForClip("bubble_decInvader", 1);
		BMSoundHelper.SetMaxChannelForClip("bubble_fall", 5);
		BMSoundHelper.SetMaxChannelForClip("bubble_ice01", 1);
		BMSoundHelper.SetMaxChannelForClip("bubble_ice02", 1);
		BMSoundHelper.SetMaxChannelForClip("play_collect", 1);
	}

	void DataMigration()
	{
		// base package is opened by default
		if(DataContainer<Root>.Data.packages[0].record.isLock || !DataContainer<Root>.Data.packages[0].record.isSeeOpenAni)
		{
			DataContainer<Root>.Data.packages[0].record.isLock = false;
			DataContainer<Root>.Data.packages[0].record.isSeeOpenAni = true;
			DataContainer<Root>.Data.packages[0].SaveContext();
		}

		// check last package is open or not
		for(int i = 1, length = PackageSceneHandler.lastPackage; i < length; i++)
		{
			if(DataContainer<Root>.Data.packages[i].record.isLock) // check open
			{
				if(DataContainer<Root>.Data.packages[i - 1].levels[DataContainer<Root>.Data.packages[i - 1].levels.Length - 1].record.isClear) // check last stage of front package is cleared
				{
					DataContainer<Root>.Data.packages[i].record.isLock = false;
					DataContainer<Root>.Data.packages[i].SaveContext();
				}
				else // if last stage of front package is not cleared, break loop
				{
					break;
				}
			}
		}
	}

    void OnChangedItem(InventoryItem item, int count)
    {
		Debugger.Assert(item != null, "Director.InventoryItem : Item is null.");

		// The BannerActive check makes ads stop only once, however many item changes follow.
		if (PriveLio.Store.UncleBill.IsRich == true && BannerAnchor.BannerActive == true)
		{
			PriveLio.Context.AdManager.Stop();
			BannerAnchor.BannerActive = false;
		}
    }

	void OnApplicationPause(bool paused)
	{
		if(paused)
			Notification.RegisterAlarm();
	}

	void OnApplicationQuit ()
	{
		Notification.RegisterAlarm();
	}
}
