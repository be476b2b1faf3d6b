// Stand-in for UnityEngine.UI and CanvasGroup: widgets keep their state (text, sprite, colour, value) and draw nothing.
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => (RectTransform)transform;

        public Rect GetPixelAdjustedRect() => rectTransform.rect;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        public void SetNativeSize()
        {
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Dropdown : Selectable
    {
        int _value;

        /// <summary>Called when the value changes.</summary>
        public UnityEvent onValueChanged = new UnityEvent();

        public int value
        {
            get => _value;
            set
            {
                // Unlike Unity, which clamps the value to the options' index range and hands it to
                // the listeners, this stores any int and invokes listeners with no argument.
                if (_value == value)
                    return;
                _value = value;
                onValueChanged.Invoke();
            }
        }
    }
}
