/*
 * Loads the "Play" level asynchronously and shows its progress on a bar every frame. Before that,
 * the form is scaled so the background fills the screen.
 */
using UnityEngine;

using PriveLio;

public class LoadingHandler : MonoBehaviour
{
    public tk2dCamera   cam;
    public tk2dTextMesh progressText;
    public tk2dProgress progress;
    public GameObject   form;
    public Renderer     bg;

    private AsyncOperation asyncOp;

    void Awake()
    {
        StretchScale();
    }

	// Use this for initialization
	void Start ()
    {
        asyncOp = Application.LoadLevelAsync("Play");
	}
	
	// Update is called once per frame
	void Update ()
    {
        // This local shadows the progress field, so SetProgress reaches the bar through
        // this.progress and hands it a value from 0 to 100.
        var progress = asyncOp.progress;
        if (progress > 1f)
            progress = 1f;

        SetProgress(progress * 100f);
	}

    private void SetProgress(float progressValue)
    {
        this.progress.Percent = progressValue;
    }

    private void StretchScale()
    {
        var bgSize = bg.bounds.size;
        var vScale = cam.ScreenExtents.height / bgSize.y;
        var hScale = cam.ScreenExtents.width / bgSize.x;

        // Taking the larger ratio makes the background cover the screen on both axes. A 10×20
        // screen over a 10×10 background gives 2 and 1, so the scale is 2 and the width overflows.
        if (vScale > hScale)
        {
            form.transform.localScale = new Vector3(vScale, vScale, 1f);
        }
        else
        {
            form.transform.localScale = new Vector3(hScale, hScale, 1f);
        }
    }
}
