using UnityEngine;
using Holoville.HOTween;

namespace PriveLio.UI
{
    /// <summary>
    /// Where a popup slides when it closes; NONE closes it at once.
    /// </summary>
    public enum DIRECTION
    {
        NONE,
        UP,
    }

    /// <summary>
    /// The slide a popup closes with: Scene.ClosePopup moves this object off screen in
    /// CloseDirection over CloseDuration seconds, then unloads the popup.
    /// </summary>
    public class PopupAnimation : MonoBehaviour
    {
        public DIRECTION CloseDirection = DIRECTION.NONE;
        public float CloseDuration = 0.3f;

        /// <summary>
        /// Starts the slide and returns its length in seconds (0 when there is none). The slide
        /// covers one screen height.
        /// </summary>
        public float PlayClose()
        {
            if (CloseDirection == DIRECTION.NONE || CloseDuration <= 0f)
                return 0f;

            float distance = Camera.main.orthographicSize * 2f;
            Vector3 target = transform.localPosition + Vector3.up * distance;
            HOTween.To(transform, CloseDuration, new TweenParms()
                .Prop("localPosition", target)
                .Ease(EaseType.EaseInQuad));

            return CloseDuration;
        }
    }
}
