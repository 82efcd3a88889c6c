// Stand-in for Unity UI (UnityEngine.UI): graphics and controls that keep their state and fire their events.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        [SerializeField] Graphic m_TargetGraphic;

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        /// <summary>
        /// The event fires only when invoked directly, because nothing here reacts to pointer or
        /// submit input.
        /// </summary>
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value, true);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value, true);
            }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        // Clamped to [minValue, maxValue], rounded when wholeNumbers; onValueChanged fires on a change.
        void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = (float)Math.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;

        public float value
        {
            get { return m_Value; }
            // This only clamps to 0..1. There is no onValueChanged event here, while Unity's
            // Scrollbar fires one on a change and steps the value when numberOfSteps is set.
            set { m_Value = Mathf.Clamp01(value); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public bool isFocused { get; private set; }

        /// <summary>
        /// Focus is set at once here, while Unity's InputField takes focus on its next update, so
        /// there isFocused stays false until then.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }

        public void DeactivateInputField() { isFocused = false; }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScreenMatchMode screenMatchMode;
        public float matchWidthOrHeight;
    }
}
