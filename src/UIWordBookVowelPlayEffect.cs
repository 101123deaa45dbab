/*
 * Marks one vowel-play effect and exposes the CanvasGroup its fades drive.
 */
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// UIWordBookVowelPlayEffect.
    /// </summary>
    public class UIWordBookVowelPlayEffect : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
    }
}
