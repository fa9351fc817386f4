// Stand-in for the Unity engine: UI components (state only, no drawing) and the event system.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;

        // A plain estimate, as there is no font renderer: one line is fontSize plus a few pixels.
        public float preferredHeight
        {
            get
            {
                if (string.IsNullOrEmpty(text))
                {
                    return 0f;
                }
                int lines = text.Split('\n').Length;
                return lines * (fontSize + 2f);
            }
        }

        public void CalculateLayoutInputVertical()
        {
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        public void Select()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    // Setting text, from code too, raises onValueChanged when it changes; the device line "type" also raises onEndEdit.
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string m_text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_text; }
            set
            {
                string text = value ?? "";
                if (text != m_text)
                {
                    m_text = text;
                    onValueChanged.Invoke(text);
                }
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float>
        {
        }

        private float m_value;

        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get { return m_value; }
            // Clamps to 0..1 but never raises onValueChanged, unlike Unity.
            set { m_value = Math.Max(0f, Math.Min(1f, value)); }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        /// <summary>
        /// A plain field, so setting it raises nothing; in Unity, isOn raises onValueChanged.
        /// </summary>
        public bool isOn = true;
        public ToggleEvent onValueChanged = new ToggleEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem m_current;

        private GameObject m_selected;

        // The last event system that woke up; one is made when none exists.
        public static EventSystem current
        {
            // Unity gives null when no event system exists; this stub makes one.
            get
            {
                if (m_current == null)
                {
                    EventSystem made = new GameObject("EventSystem").AddComponent<EventSystem>();
                    m_current = made;
                }
                return m_current;
            }
            set { m_current = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_selected; }
        }

        protected virtual void Awake()
        {
            m_current = this;
        }

        /// <summary>
        /// Only stores the object; Unity also sends deselect and select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            m_selected = selected;
        }
    }
}
