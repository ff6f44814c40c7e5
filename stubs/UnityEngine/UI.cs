// Stand-in for Unity's UnityEngine.UI: the controls hold state and fire their events when set or used; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>
        /// The empty body leaves the RectTransform's size unchanged. Unity's Image.SetNativeSize
        /// resizes it to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite;
    }

    /// <summary>
    /// This stub holds no fields. Unity's ColorBlock carries the normal, highlighted, pressed,
    /// selected and disabled colors, a multiplier and a fade duration.
    /// </summary>
    public struct ColorBlock
    {
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
        public Graphic targetGraphic;

        /// The target graphic as an Image; when none was set, the Graphic on this object (as Unity's editor sets it).
        public Image image
        {
            get { return (targetGraphic != null ? targetGraphic : GetComponent<Graphic>()) as Image; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool _isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// Setting a new value fires onValueChanged.
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float _value;
        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1f;
        /// <summary>
        /// This is a plain field here, so switching it on doesn't round the current value. Unity's
        /// wholeNumbers setter clamps and rounds value again.
        /// </summary>
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                this.value = _value;
            }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                this.value = _value;
            }
        }

        /// Clamped to minValue..maxValue (rounded if wholeNumbers); a new value fires onValueChanged.
        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, _minValue, _maxValue);
                if (wholeNumbers) v = (float)Math.Round(v);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] private float _value;

        public float value
        {
            get { return _value; }
            // Setting the value here only clamps it and fires nothing. Unity's Scrollbar also
            // raises its onValueChanged event.
            set { _value = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string _text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// Setting the text fires nothing: the host fires onEndEdit when an edit ends.
        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private int _value;
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// Clamped to the options; a new value shows its option in captionText and fires onValueChanged.
        public int value
        {
            get { return _value; }
            set
            {
                if (value == _value || options.Count == 0) return;
                _value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }

        public void AddOptions(List<string> options)
        {
            this.options.AddRange(options.Select(text => new OptionData(text)));
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText == null) return;
            captionText.text = options.Count > 0 ? options[Mathf.Clamp(_value, 0, options.Count - 1)].text ?? "" : "";
        }
    }
}
