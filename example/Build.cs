// Small helpers that lay out objects of a level or prefab, as the editor would.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static class Build
    {
        /// <summary>
        /// Creates the object, parents it if a parent is given, then adds each listed component in
        /// order. Passing false to SetParent keeps the child's local position, rotation and scale
        /// as they are, instead of changing them to hold its world placement.
        /// </summary>
        public static GameObject Object(string name, GameObject parent, params Type[] components)
        {
            GameObject gameObject = new GameObject(name);
            if (parent != null)
            {
                gameObject.transform.SetParent(parent.transform, false);
            }
            foreach (Type type in components)
            {
                gameObject.AddComponent(type);
            }
            return gameObject;
        }

        /// <summary>
        /// Makes a new object that has no other components, and returns only the component it
        /// added.
        /// </summary>
        public static T Add<T>(string name, GameObject parent) where T : Component
        {
            return Object(name, parent).AddComponent<T>();
        }

        public static Text Text(string name, GameObject parent, string text)
        {
            Text component = Add<Text>(name, parent);
            component.text = text;
            return component;
        }

        /// <summary>
        /// The Button gets an Image and a child Text named name + "Text" that shows the button's
        /// name. For example, "Play" gives a child "PlayText" reading "Play". A null onClick leaves
        /// the button with no listener.
        /// </summary>
        public static Button Button(string name, GameObject parent, UnityAction onClick)
        {
            Button button = Add<Button>(name, parent);
            button.gameObject.AddComponent<Image>();
            Text(name + "Text", button.gameObject, name);
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        public static InputField Input(string name, GameObject parent)
        {
            // Only an Image is added; no Text child is made, and the field's textComponent is not
            // assigned here.
            InputField field = Add<InputField>(name, parent);
            field.gameObject.AddComponent<Image>();
            return field;
        }

        public static Scrollbar Scrollbar(string name, GameObject parent, float value)
        {
            Scrollbar scrollbar = Add<Scrollbar>(name, parent);
            scrollbar.value = value;
            return scrollbar;
        }

        public static Toggle Toggle(string name, GameObject parent, bool isOn)
        {
            Toggle toggle = Add<Toggle>(name, parent);
            toggle.isOn = isOn;
            return toggle;
        }

        // A blank placeholder for missing art.
        public static Sprite Sprite(string name)
        {
            return new Sprite { name = name };
        }
    }
}
