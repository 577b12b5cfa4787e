// Stand-in for the game engine's UI kit (UnityEngine.UI) and events (UnityEngine.Events): widgets
// keep their values and draw nothing; a click is the host calling the handler the button names.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg);
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction a) => calls.Add(a);
        public void RemoveListener(UnityAction a) => calls.Remove(a);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) => calls.Add(a);
        public void RemoveListener(UnityAction<T0> a) => calls.Remove(a);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 v) { foreach (var c in calls.ToArray()) c(v); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class UIBehaviour : MonoBehaviour { }
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
    }
    public class MaskableGraphic : Graphic { }
    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }
    public class Image : MaskableGraphic
    {
        public float fillAmount = 1;
    }
    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Empty in this stub, so selecting a widget changes nothing; Unity's Select makes the
        /// widget the event system's selected object.
        /// </summary>
        public void Select() { }
    }
    /// <summary>
    /// Unity's Button has an onClick event that a click invokes; this stub has none, so pressing a
    /// button fires nothing here.
    /// </summary>
    public class Button : Selectable
    {
    }
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1;
        public bool wholeNumbers;
        float _value;
        public float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == _value) return;
                _value = v; onValueChanged.Invoke(v);
            }
        }
    }
    public class Scrollbar : Selectable
    {
        public float value, size;
    }
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn;
        public bool isOn { get => _isOn; set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); } }
    }
    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }
        public class OptionData { public string text; public Sprite image; public OptionData() { } public OptionData(string t) { text = t; } }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        int _value;
        public int value { get => _value; set { if (_value == value) return; _value = value; onValueChanged.Invoke(value); } }
    }
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string _text = "";
        public string text { get => _text; set { value ??= ""; if (_text == value) return; _text = value; onValueChanged.Invoke(value); } }
    }
    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { public int sortingOrder; }
}
