/*
 * One clickable word widget that shows the same text in two Text components, one clipped by a
 * RectMask2D. The mask's left padding tracks a 0–1 progress value. SetLetter sizes the widget to
 * its text so the row can lay it out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class UIWordBookBookPlayLetter : MonoBehaviour
    {
        public Text letter;
        public Text maskLetter;
        public RectMask2D mask;

        public System.Action<UIWordBookBookPlayLetter> onClick { get; set; }

        private string _letter = string.Empty;
        private float _progress;

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public Vector2 GetAnchoredPosition()
        {
            return (transform as RectTransform).anchoredPosition;
        }

        public void SetAnchoredPosition(Vector2 anchoredPosition)
        {
            (transform as RectTransform).anchoredPosition = anchoredPosition;
        }

        public Vector2 GetSizeDelta()
        {
            return (transform as RectTransform).sizeDelta;
        }

        public void SetSizeDelta(Vector2 sizeDelta)
        {
            (transform as RectTransform).sizeDelta = sizeDelta;
        }

        public string GetLetter()
        {
            return _letter;
        }

        public void SetLetter(string letter)
        {
            this.letter.text = letter;
            maskLetter.text = letter;
            _letter = letter;
            // Size comes from the text's preferred width and height, so GetSizeDelta reflects the
            // new text right after this call.
            SetSizeDelta(new Vector2(this.letter.preferredWidth, this.letter.preferredHeight));
            SetProgress(0f);
        }

        public float GetProgress()
        {
            return _progress;
        }

        public void SetProgress(float progress)
        {
            _progress = Mathf.Clamp01(progress);
            // Left padding is progress times the mask's canvas-space width; for example, 0.5 on a
            // 200-wide mask gives 100. Zero or negative progress sets -10 instead.
            mask.padding = new Vector4(progress > 0f ?mask.canvasRect.width * _progress : -10, 0f, 0f, 0f);
        }

        public void OnBtnClick()
        {
            // Passes itself so listeners can read the letter.
            onClick?.Invoke(this);
        }
    }
}
