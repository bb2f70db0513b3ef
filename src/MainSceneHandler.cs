/*
 * Runs the title scene. Awake scales the background form to cover the screen. Entering the scene
 * shows the bottom overlay, resets the logo scale and starts the main theme if music is enabled
 * and not already playing. It then runs a coroutine that flies the spaceship along points sampled
 * from a Bezier path. The play button opens package selection, or goes straight into the first
 * level until that level is cleared.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class MainSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField] tk2dCamera cam;
	[SerializeField] GameObject curtain;

	public GameObject form;
	public AnimateScaleUpAndDown logo;
	public Renderer bg;
    
	public Spaceship spaceship;
    public BezierSpline path;

	System.Collections.Generic.List<Vector3> paths = new System.Collections.Generic.List<Vector3>();

	public void DoDataExchange()
	{
	}

	public void OnEnterScene(object param)
	{
        Scene.ShowOverlay("BottomOverlay");

        // 로고가 붙으면서 현재 위치보다 아래로 이동하는 현상을 방지하기 위한 코드
        logo.enabled = false;
        logo.SetScale();
        logo.enabled = true;

        if (BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("bg_mainTheme"))
        {
            // Sets the music volume slightly below Director.volumeBGM, both through the helper and
            // on BMSound itself.
            BMSoundHelper.VolumeBGM = Director.volumeBGM - 0.05f;
            BMSoundHelper.PlayBGM("bg_mainTheme", loop: true, reservePause: true);
            BMSound.Instance.SetVolumeBGM(Director.volumeBGM - 0.05f);
        }

        StartCoroutine("CoShowSpaceship");

    }

    public void OnLeaveScene()
    {
        Scene.CloseOverlay("BottomOverlay");

    }

    void Awake()
	{
		StretchScale();
	}

	void OnEscape()
	{
        BMSoundHelper.Play("common_btn");
        Scene.ShowPopup("QuitPopup");
    }

	IEnumerator CoShowSpaceship()
	{
        // The ship starts from a fixed local position on every entry before the path plays.
        spaceship.transform.localPosition = new Vector3(10f, 5f, -2f);

        // The path is sampled only once and kept in the list, so later entries reuse the same
        // points.
        if (paths.Count == 0)
        {
            SetSpaceshipPosition();
        }

        yield return new WaitForSeconds(0.5f);

        int i = 1;
        int cnt = paths.Count;

        // Steps through the points every 0.02 seconds after a 0.5 second wait. It turns the ship
        // from the previous point toward the current one, so 15 points give 14 moves, about 0.28
        // seconds.
        while (i < cnt)
        {
            spaceship.transform.position = paths[i];
            spaceship.Rotate(paths[i - 1], paths[i]);
            yield return new WaitForSeconds(0.02f);
            i++;
        }
    }

    void SetSpaceshipPosition()
    {
        int pathCnt = 15;
        // Samples 15 points evenly over path distance 0 to 1, at steps of 1/14.
        float interval = 1f / (pathCnt - 1);
        for (int i = 0; i < pathCnt; i++)
        {
            paths.Add(path.GetPointByDistance(i * interval));
        }
    }

	void OnClickPlay(tk2dUIItem item)
	{
        BMSoundHelper.Play("common_btn");

        // After the first level is cleared the player goes to package selection. Before that, the
        // first package becomes current and its first level is unlocked, saved and started
        // directly.
        if (DataContainer<Data.Root>.Data.packages[0].levels[0].record.isClear)
        {
            Scene.ChangeTo("PackageScene", false);
        }
        else
        {
            DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.packages[0];
            var level = DataContainer<Data.Root>.Data.currentPackage.levels[0];
            level.record.isLock = false;
            level.SaveContext();
            Scene.ChangeTo("PlayScene", level);
        }
    }

	void StretchScale()
	{
		var bgSize = bg.bounds.size;

		var heightRatio = cam.ScreenExtents.height / bgSize.y;
		var widthRatio = cam.ScreenExtents.width / bgSize.x;

		// Uses the larger of the two ratios so the background covers the screen in both directions
		// and the other side is cropped. A 10x20 screen over a 10x10 background gives height 2 and
		// width 1, so the scale is 2.
		if (heightRatio > widthRatio)
		{
			form.transform.localScale = new Vector3(heightRatio, heightRatio, 1);
		}
		else
		{
			form.transform.localScale = new Vector3(widthRatio, widthRatio, 1);
		}
	}
}
