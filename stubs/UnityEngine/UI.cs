// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems) and TextMeshPro (TMPro): the
// components keep their values for the host to print; nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public enum Type { Simple, Sliced }

        public Sprite sprite;
        public Color color = Color.white;
        public Type type;
    }

    public class Slider : Component
    {
        float sliderValue;

        /// <summary>Called with the new value when the value changes.</summary>
        public Action<float> onValueChanged;

        public float value
        {
            get => sliderValue;
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (clamped == sliderValue) return;
                sliderValue = clamped;
                onValueChanged?.Invoke(clamped);
            }
        }
    }

    public class Button : Component
    {
        /// <summary>What the scene binds to a press.</summary>
        public Action onClick;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSpacing;
    }
}
