// Stand-in for the game engine (UnityEngine.UI): UI components that keep values and call listeners; written for this project's callers.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }
    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Image : MaskableGraphic { }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color disabledColor { get; set; }
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float current, min = 0f, max = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public bool wholeNumbers { get; set; }
        public float minValue { get { return min; } set { min = value; this.value = current; } }
        public float maxValue { get { return max; } set { max = value; this.value = current; } }
        // Clamped to min/max (and rounded with wholeNumbers); a change calls onValueChanged.
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, min, max);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on = true;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        string current = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public Text textComponent { get; set; }
        // Setting the text calls onValueChanged when it changes; the host types with text = s, then onEndEdit.Invoke(s).
        public string text
        {
            get { return current; }
            // Stores the text as given; Unity's setter also cuts it to characterLimit when one is
            // set.
            set
            {
                var v = value ?? "";
                if (v == current) return;
                current = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    /// <summary>
    /// Empty here; Unity's Scrollbar also holds a value, a size and an onValueChanged event.
    /// </summary>
    public class Scrollbar : Selectable { }
}
