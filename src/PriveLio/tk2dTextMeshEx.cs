using System;
using System.Collections;
using UnityEngine;

namespace PriveLio
{
    public static class tk2dTextMeshEx
    {
        /// <summary>
        /// Counts the number shown in textMesh up (or down) to number over duration seconds, in the
        /// "12,345" form. The start is the number the text shows now (its digits, so "x 5" starts at
        /// 5). format, when given, turns the number text into the shown text, e.g. "x " + text.
        /// A new call replaces a count still running on the same text.
        /// </summary>
        public static void IncreaseNumberWithAnimation(this tk2dTextMesh textMesh, int number, float duration = 0.5f, Func<string, string> format = null)
        {
            tk2dTextMeshCounter counter = textMesh.GetComponent<tk2dTextMeshCounter>();
            if (counter == null)
            {
                counter = textMesh.gameObject.AddComponent<tk2dTextMeshCounter>();
            }
            counter.Count(textMesh, number, duration, format);
        }
    }

    /// <summary>
    /// Runs the count of tk2dTextMeshEx.IncreaseNumberWithAnimation on the text's own object.
    /// </summary>
    public class tk2dTextMeshCounter : MonoBehaviour
    {
        public void Count(tk2dTextMesh textMesh, int number, float duration, Func<string, string> format)
        {
            string digits = string.Empty;
            foreach (char c in textMesh.text ?? string.Empty)
            {
                if (char.IsDigit(c)) digits += c;
            }
            int from;
            int.TryParse(digits, out from);

            StopAllCoroutines();
            // A coroutine can't run on an inactive object, so the target is shown at once there.
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                Show(textMesh, number, format);
                return;
            }
            StartCoroutine(CoCount(textMesh, from, number, duration, format));
        }

        IEnumerator CoCount(tk2dTextMesh textMesh, int from, int to, float duration, Func<string, string> format)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                Show(textMesh, Mathf.RoundToInt(Mathf.Lerp(from, to, elapsed / duration)), format);
                yield return null;
                elapsed += Time.deltaTime;
            }
            Show(textMesh, to, format);
        }

        static void Show(tk2dTextMesh textMesh, int value, Func<string, string> format)
        {
            string text = string.Format("{0:#,###0}", value);
            textMesh.text = format != null ? format(text) : text;
            textMesh.Commit();
        }
    }
}
