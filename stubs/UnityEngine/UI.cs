// Stand-in for Unity's UI (UnityEngine.UI, UIBehaviour, CanvasGroup): the components hold their state
// (text, colour, sprite, fill, toggle, scroll positions, input text); nothing is laid out or drawn.
// Taps reach Button and Toggle through IPointerClickHandler, as the event system would send them.
using System;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_FontSize = 14;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }

        // No font is loaded: a character is taken as half the font size wide and a line as the font
        // size high; rich-text tags take no room.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (var line in ShownText().Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * m_FontSize * 0.5f;
            }
        }

        public virtual float preferredHeight => ShownText().Split('\n').Length * m_FontSize;

        string ShownText() => Regex.Replace(m_Text, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "");
    }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_UseSpriteMesh;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool useSpriteMesh { get => m_UseSpriteMesh; set => m_UseSpriteMesh = value; }
    }

    public class RawImage : MaskableGraphic { }

    public class Selectable : UIBehaviour
    {
        // The one keyboard focus of the player (the event system's selected object).
        static Selectable s_Selected;

        [SerializeField] bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        // As in Unity, a CanvasGroup above that is not interactable makes the control not interactable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable) return false;
            }
            return true;
        }

        public virtual void Select() { s_Selected = this; }

        protected bool selected => s_Selected == this;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>
        /// Any click counts here, as this PointerEventData carries no button; Unity's Button
        /// answers only the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            // A change raises no onValueChanged, which Unity's Toggle fires on each change of
            // isOn.
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] int m_NumberOfSteps;

        // Clamped to 0..1 and, with more than one step, snapped to the nearest step.
        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return v;
            }
            // Setting the value raises no onValueChanged and moves no handle, as Unity's Scrollbar
            // does.
            set
            {
                m_Value = Mathf.Clamp01(value);
            }
        }

        public int numberOfSteps { get => m_NumberOfSteps; set => m_NumberOfSteps = value; }
    }

    // The positions are held as set; with no layout nothing moves the content.
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;

        [SerializeField] Vector2 m_Velocity;
        [SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public float horizontalNormalizedPosition { get => m_NormalizedPosition.x; set => m_NormalizedPosition.x = value; }
        public float verticalNormalizedPosition { get => m_NormalizedPosition.y; set => m_NormalizedPosition.y = value; }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = "";

        SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }

        public string text
        {
            get => m_Text;
            // No onValueChanged, character limit or content validation applies here, as Unity's
            // InputField would apply when its text is set.
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
            }
        }

        public bool isFocused => selected && IsActive();
    }

    public class RectMask2D : UIBehaviour
    {
        [SerializeField] Vector4 m_Padding;

        public Vector4 padding { get => m_Padding; set => m_Padding = value; }
        /// <summary>
        /// Gives the rect in the transform's own local space, where Unity's RectMask2D gives it in
        /// the canvas's space.
        /// </summary>
        public Rect canvasRect => ((RectTransform)transform).rect;
    }

    public class Shadow : UIBehaviour
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
    }

    public class Outline : Shadow { }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] protected float m_MatchWidthOrHeight;

        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing { get => m_Spacing; set => m_Spacing = value; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
