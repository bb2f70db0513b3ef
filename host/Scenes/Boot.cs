// Builders for the first scenes: Loading (progress bar, its own camera) and Play (the main camera and the Director).
using UnityEngine;

public static partial class Builders
{
    // An orthographic camera tagged MainCamera with its tk2dCamera, as every scene's camera is set up.
    public static Camera NewCamera(GameObject go)
    {
        go.tag = "MainCamera";
        go.transform.localPosition = new Vector3(0, 0, -10);
        var cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = HostApp.OrthographicSize;
        go.AddComponent<tk2dCamera>();
        return cam;
    }

    // The main camera outlives every scene change: its scene is the kept-across-scenes set.
    public static GameObject KeptCamera;

    static void RegisterBoot()
    {
        Scene("Loading", () =>
        {
            var root = Build.Root("Loading");
            var cam = NewCamera(Build.Child(root, "Camera"));
            var h = root.AddComponent<LoadingHandler>();
            h.cam = cam.GetComponent<tk2dCamera>();
            h.form = Build.Child(root, "form");
            h.bg = Build.Child<tk2dSprite>(h.form, "bg").GetComponent<Renderer>();
            h.bg.GetComponent<tk2dSprite>().SpriteSize = new Vector2(10f, 17.75f);
            h.progress = Build.Child<tk2dProgress>(h.form, "progress");
            h.progress.transform.localPosition = new Vector3(0, -6f, -1f);
            var bar = Build.Child<tk2dSlicedSprite>(h.progress.gameObject, "bar");
            bar.dimensions = new Vector2(500f, 40f);
            h.progress.bar = bar;
            h.progressText = Build.Child<tk2dTextMesh>(h.progress.gameObject, "progressText");
            h.progressText.text = "Loading...";
            Build.Fill(h);
        });

        Scene("Play", () =>
        {
            var camera = Build.Root("Main Camera");
            NewCamera(camera);
            Object.DontDestroyOnLoad(camera);
            KeptCamera = camera;
            var root = Build.Root("Play");
            root.AddComponent<Director>();
        });
    }
}
