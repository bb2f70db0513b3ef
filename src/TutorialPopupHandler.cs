/*
 * Shows one tutorial step over the game scene: a message box, optional circular masks over target
 * objects, and an optional bobbing arrow, pulsing finger and direction marker at the first target.
 * The parameter supplies the step, the scene camera and the target list, and targets are converted
 * into the scene camera's local space for placement. Closing takes two phases: Close, Close2 or a
 * press on a step without a background only set a flag, and Update closes the popup once
 * OnDidEnterPopup has also run. Leaving stops both tweens and returns the masks to the pool.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

using PriveLio.UI;
using PriveLio.Scenes;

public class TutorialPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private tk2dCamera cam;
    [SerializeField]
    private GameObject curtain;


    public GameObject small ;
    public GameObject smallBg;
    public tk2dTextMesh smallMessage;
    public GameObject maskRoot;

    public GameObject arrow;
    public GameObject arrowImg;

    public GameObject finger;
    public GameObject fingerImg;

    public GameObject direction;

    public GameObject curtainBg;
    public GameObject smallBtnDown;
    public GameObject smallBtnClick;
    public GameObject okBtn;

    public PopupAnimation popupAnimation;

    private TutorialInfo.Tutorial tutorial;
    private bool isClickedClose = false ;

    /// <summary>
    /// Static, so it is shared by every instance. It is cleared on each enter and set again only by
    /// OnDidEnterPopup.
    /// </summary>
    public static bool didEnterPopup;

    public void DoDataExchange()
    {

    }

	public void OnEnterPopup(object param)
    {
        // Expects {Tutorial, Camera, List<GameObject>}. The arrow, finger and direction marker
        // read targets[0], so at least one target is required whenever any of them is used.
        object[] list     = (object[])param;
        tutorial = (TutorialInfo.Tutorial)list[0];

        arrow.gameObject.SetActive(false);
        finger.gameObject.SetActive(false);
        maskRoot.gameObject.SetActive(false);

        smallMessage.text = tutorial.message;
        smallMessage.Commit();

        smallBg.transform.localPosition = new Vector3(0f, -3.5f+tutorial.bgOffSetY,-1f);
        // The box is never scaled below 0.85: a ratio of 0.75 gives 0.85, and a ratio of 0.9 gives
        // 1.
        float ratio = Coordinate.ratio > 0.85f ? 1f : 0.85f;
        smallBg.transform.localScale = Vector3.one * ratio;

        // With a background, the click button and the OK button show. Without one, only the down
        // button shows and Update closes the popup on any press.
        smallBtnDown.SetActive(!tutorial.isShowBg);
        smallBtnClick.SetActive(tutorial.isShowBg);
        okBtn.SetActive(tutorial.isShowBg);

        Camera sceneCamera = (Camera)list[1];
        var    targets     = (System.Collections.Generic.List<GameObject>)list[2];
        if (tutorial.isMask)
        {
                if (sceneCamera == null)
                {
                    Debug.Log("sceneCamera is null");
                }
                if (targets == null)
                {
                    Debug.Log("targets is null");
                }
                // Takes one pooled CircleMask per target under maskRoot. Each is placed at the
                // target's position in the scene camera's local space, at z 11, and scaled by
                // maskSize.
                for (int i = 0, max = targets.Count; i < max; ++i)
                {
                    var obj = BMPool.GetItem("CircleMask", maskRoot.transform);
                    Vector3 pos = sceneCamera.transform.InverseTransformPoint(targets[i].transform.position);
                    obj.transform.localPosition = new Vector3(pos.x, pos.y, 11f);
                    obj.transform.localScale = new Vector3(tutorial.maskSize.x, tutorial.maskSize.y, 4f);
                }
                maskRoot.SetActive(true);
        }

        
        if ( tutorial.isShowBg )
        {
            popupAnimation.CloseDirection = DIRECTION.UP;
            popupAnimation.CloseDuration  = 0.3f;
        }
        else
        {
            popupAnimation.CloseDirection = DIRECTION.NONE;
        }
        curtainBg.SetActive(tutorial.isShowBg);

    

        // This compares the type only. A type such as "mission" with direction None still reaches
        // StartArrow, which hides the arrow again.
        if (!tutorial.arrowType.Equals("none"))
        {
            Vector3 point = sceneCamera.transform.InverseTransformPoint(targets[0].transform.position);
            StartArrow(point, tutorial.arrowDirection);
        }
        else
        {
            StopArrow();
        }

        if (tutorial.isFinger)
        {
            Vector3 point = sceneCamera.transform.InverseTransformPoint(targets[0].transform.position);
            StartFinger(point);
        }
        else
        {
            StopFinger();
        }

        if (tutorial.isDirection)
        {
            direction.gameObject.SetActive(true);
            direction.transform.localScale = Coordinate.GetGlobalBubbleScale();
            Vector3 point = sceneCamera.transform.InverseTransformPoint(targets[0].transform.position);
            direction.transform.localPosition = new Vector3(point.x, point.y, -10f);
        }
        else
        {
            direction.gameObject.SetActive(false);
        }

        // Both flags are reset so a close request from an earlier showing cannot close this one
        // before OnDidEnterPopup runs.
        isClickedClose = false ;
        didEnterPopup = false;
    }

    public void OnDidEnterPopup()
    {
        didEnterPopup = true;
    }

    public void OnLeavePopup()
    {
        StopArrow();
        StopFinger();
        Abandon();
    }

    private void Abandon()
    {
        var items = BMPool.GetUsingItems("CircleMask");
        for (int i = 0, max = items.Count; i < max; ++i)
        {
            BMPool.Abandon(items[i]);
        }
    }

    private void StartArrow(Vector3 tutorialPosition, ArrowDirection direction = ArrowDirection.Up)
    {
        arrow.gameObject.SetActive(true);
        arrow.transform.localPosition = new Vector3(tutorialPosition.x, tutorialPosition.y, -10f);

        // A direction of None leaves the arrow hidden and starts no tween.
        if (direction == ArrowDirection.None)
        {
            arrow.gameObject.SetActive(false);
            return;
        }

        // These are z rotations of the arrow: Up 0, Left 90, Down 180, Right 270, RightDown 225
        // and RightUp 315. A value of 315 turns the arrow 45 degrees clockwise from up.
        switch(direction)
        {
            case ArrowDirection.Up :
                arrow.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                break;
            case ArrowDirection.Down :
                arrow.transform.eulerAngles = new Vector3(0f, 0f, 180f);
                break;
            case ArrowDirection.RightUp :
                arrow.transform.eulerAngles = new Vector3(0f, 0f, 315f);
                break;
            case ArrowDirection.RightDown :
                arrow.transform.eulerAngles = new Vector3(0f, 0f, 225f);
                break;
            case ArrowDirection.Left :
                arrow.transform.eulerAngles = new Vector3(0f, 0f, 90f);
                break;
            case ArrowDirection.Right :
                arrow.transform.eulerAngles = new Vector3(0f, 0f, 270f);
                break;
        }

        // The image starts 2.5 units below the pivot and yoyos 1 unit upward over 0.5 seconds,
        // forever. StopArrow kills the loop by its Id, so the two strings must match.
        arrowImg.transform.localPosition = new Vector3(0f, -2.5f, 0f);
        Sequence seq = new Sequence(new SequenceParms().Loops(-1).Id("StartArrowAnimation")
                                                       .Loops(-1, LoopType.Yoyo));
        
        seq.Insert( 0.0f, HOTween.To(arrowImg.transform, (0.5f), new TweenParms()
                                                             .Prop("localPosition", new Vector3(0, arrowImg.transform.localPosition.y + 1f, arrowImg.transform.localPosition.z))
                                                             .Ease(EaseType.Linear)  ));
        seq.Play();
    }

    private void StopArrow()
    {
        arrow.gameObject.SetActive(false);
        HOTween.Kill("StartArrowAnimation");
    }

    private void StartFinger(Vector3 tutorialPosition)
    {
        finger.gameObject.SetActive(true);
        // The finger sits 0.3 to the right of the target and one Coordinate.sizeY below it. Its
        // image pulses between full and 0.8 scale in an endless yoyo, which StopFinger kills by
        // its Id.
        finger.transform.localPosition = new Vector3(tutorialPosition.x+0.3f, tutorialPosition.y-Coordinate.sizeY, -10f);
        fingerImg.transform.localScale = Vector3.one;
        
        Sequence seq = new Sequence(new SequenceParms().Loops(-1).Id("StartFingerAnimation")
                                                       .Loops(-1, LoopType.Yoyo));
        
        seq.Insert( 0.0f, HOTween.To(fingerImg.transform, (0.5f), new TweenParms().Prop("localScale", Vector3.one * 0.8f)
                                                             .Ease(EaseType.Linear)  ));
        seq.Play();
    }

    private void StopFinger()
    {
        finger.gameObject.SetActive(false);
        HOTween.Kill("StartFingerAnimation");
    }

    private void Close()
    {
        isClickedClose = true;
    }

    private void Close2()
    {
        BMSoundHelper.Play("common_btn", false, 1.0f);
        isClickedClose = true;
    }

    private void OnEscape()
    {
        BMSoundHelper.Play("common_btn", false, 1.0f);
        Scene.ClosePopup("TutorialPopup");
    }

    private void Update()
    {
        // Closes only when the enter animation has finished and a close was requested, then clears
        // both flags so the close happens once.
        if (didEnterPopup && isClickedClose)
        {
            didEnterPopup = false;
            isClickedClose = false;
            Scene.ClosePopup("TutorialPopup");
        }

        if (tutorial.isShowBg == false)
        {
            // GetMouseButton is true on every frame the button is held, so any press on a step
            // without a background requests a close.
            if (Input.GetMouseButton(0))
            {
                isClickedClose = true;
            }
        }
    }
}
