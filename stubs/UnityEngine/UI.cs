// Stand-in for the Unity engine: UnityEngine.UI (Graphic, Image, RawImage, Text, Selectable, Button, InputField, Slider, ScrollRect). Nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }
    }

    public class Image : Graphic
    {
        private Sprite m_Sprite;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        // Clamped to [0, 1] as in Unity.
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Math.Clamp(value, 0f, 1f);
        }
    }

    public class RawImage : Graphic
    {
        private Texture m_Texture;

        public Texture texture
        {
            get => m_Texture;
            set => m_Texture = value;
        }
    }

    public class Text : Graphic
    {
        private string m_Text = string.Empty;
        private int m_FontSize = 14;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }

        public int fontSize
        {
            get => m_FontSize;
            set => m_FontSize = value;
        }
    }

    public struct SpriteState : IEquatable<SpriteState>
    {
        public Sprite pressedSprite { get; set; }

        public bool Equals(SpriteState other) => pressedSprite == other.pressedSprite;
        public override bool Equals(object obj) => obj is SpriteState s && Equals(s);
        public override int GetHashCode() => pressedSprite is null ? 0 : pressedSprite.GetHashCode();
        public override string ToString() => "SpriteState(pressed " + (pressedSprite == null ? "none" : pressedSprite.name) + ")";
    }

    public class Selectable : MonoBehaviour
    {
        private Graphic m_TargetGraphic;
        private SpriteState m_SpriteState;

        // Unity's editor points targetGraphic at the Graphic on the same object; an unset one falls back to it here.
        public Graphic targetGraphic
        {
            get => m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>();
            set => m_TargetGraphic = value;
        }

        public Image image
        {
            get => targetGraphic as Image;
            set => m_TargetGraphic = value;
        }

        public SpriteState spriteState
        {
            get => m_SpriteState;
            set => m_SpriteState = value;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }
    }

    public class InputField : Selectable
    {
        private string m_Text = string.Empty;

        public string text
        {
            get => m_Text;
            // No onValueChanged event is raised and no character limit is applied here, whereas
            // Unity's InputField text setter does both.
            set => m_Text = value ?? string.Empty;
        }
    }

    public class Slider : Selectable
    {
        private float m_MaxValue = 1f;
        private float m_Value;

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                this.value = m_Value;
            }
        }

        // Clamped between 0 (Unity's default minValue) and maxValue.
        public float value
        {
            get => m_Value;
            // No change event is raised here, whereas Unity's Slider calls onValueChanged whenever
            // the value actually changes.
            set => m_Value = Math.Clamp(value, Math.Min(0f, m_MaxValue), Math.Max(0f, m_MaxValue));
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private RectTransform m_Content;
        private RectTransform m_Viewport;
        private bool m_Horizontal = true;
        private bool m_Vertical = true;
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private bool m_HasPrevPosition;
        private Vector2 m_PrevPosition;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public RectTransform viewport
        {
            get => m_Viewport;
            set => m_Viewport = value;
        }

        public bool horizontal
        {
            get => m_Horizontal;
            set => m_Horizontal = value;
        }

        public bool vertical
        {
            get => m_Vertical;
            set => m_Vertical = value;
        }

        public ScrollRectEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        // Layout is not computed: the position is stored and reported to onValueChanged.
        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set
            {
                m_NormalizedPosition = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        // As in Unity, onValueChanged is raised in LateUpdate when the content has moved since the last frame.
        protected virtual void LateUpdate()
        {
            if (m_Content == null)
            {
                m_HasPrevPosition = false;
                return;
            }
            Vector2 pos = m_Content.anchoredPosition;
            if (m_HasPrevPosition && pos != m_PrevPosition)
            {
                // The value reported is the last normalizedPosition that was set, not one computed
                // from the content and viewport bounds as Unity does.
                m_OnValueChanged.Invoke(m_NormalizedPosition);
            }
            m_PrevPosition = pos;
            m_HasPrevPosition = true;
        }
    }
}
