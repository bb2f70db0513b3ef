using UnityEngine;
using Holoville.HOTween;

namespace PriveLio
{
    public static class FadeExtensions
    {
        /// <summary>
        /// Tweens the colour alpha of every tk2d sprite and text under go (inactive ones included)
        /// to alpha over duration seconds. A fade still running on them is killed first.
        /// </summary>
        public static void FadeInRecursively(this GameObject go, float duration, float alpha = 1f)
        {
            Fade(go, duration, alpha);
        }

        public static void FadeOutRecursively(this GameObject go, float duration, float alpha = 0f)
        {
            Fade(go, duration, alpha);
        }

        static void Fade(GameObject go, float duration, float alpha)
        {
            foreach (tk2dBaseSprite sprite in go.GetComponentsInChildren<tk2dBaseSprite>(true))
            {
                Color color = sprite.color;
                color.a = alpha;
                HOTween.Kill(sprite);
                HOTween.To(sprite, duration, new TweenParms().Prop("color", color));
            }
            foreach (tk2dTextMesh text in go.GetComponentsInChildren<tk2dTextMesh>(true))
            {
                Color color = text.color;
                color.a = alpha;
                HOTween.Kill(text);
                HOTween.To(text, duration, new TweenParms().Prop("color", color));
            }
        }
    }
}
