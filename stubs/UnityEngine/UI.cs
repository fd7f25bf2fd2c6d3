// Stand-in for UnityEngine.UI: graphics keep their sprite, text and colour; buttons, toggles and sliders raise
// their events as Unity's do.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public virtual Color color { get => _color; set => _color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = string.Empty;
        [SerializeField] private Font _font;

        public virtual string text { get => _text; set => _text = value; }
        public Font font { get => _font; set => _font = value; }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite _sprite;

        public Sprite sprite { get => _sprite; set => _sprite = value; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private Graphic _targetGraphic;

        public Graphic targetGraphic { get => _targetGraphic; set => _targetGraphic = value; }
        public Image image { get => _targetGraphic as Image; set => _targetGraphic = value; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool _isOn = true;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>Raises onValueChanged only when the value changes.</summary>
        public bool isOn
        {
            get => _isOn;
            set
            {
                // There is no toggle group here, so turning a toggle on never switches others off,
                // as a grouped toggle does in Unity.
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float _value;
        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        /// <summary>Clamped to the range; raises onValueChanged only when the value changes.</summary>
        public float value
        {
            get => _value;
            set
            {
                // There is no whole-numbers option, so the value is only clamped and never rounded
                // as Unity's slider does when wholeNumbers is set.
                var clamped = Mathf.Clamp(value, _minValue, _maxValue);
                if (clamped == _value) return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public float minValue { get => _minValue; set { _minValue = value; this.value = _value; } }
        public float maxValue { get => _maxValue; set { _maxValue = value; this.value = _value; } }
    }
}
