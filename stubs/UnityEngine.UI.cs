// Stand-in for Unity UI (UnityEngine.UI): the components the shop's scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
    }

    /// <summary>
    /// Unity's ColorBlock also has highlighted, pressed and selected colours, a multiplier and a
    /// fade duration; this stub keeps two colours.
    /// </summary>
    public struct ColorBlock
    {
        public Color normalColor, disabledColor;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = new Color(1, 1, 1, 1), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A copy gets its own click event.
        internal override Component Clone() { Button b = (Button)base.Clone(); b.onClick = new ButtonClickedEvent(); return b; }

        public class ButtonClickedEvent
        {
            List<Action> calls = new List<Action>();
            public void AddListener(Action call) { calls.Add(call); }
            public void Invoke() { foreach (Action call in calls) call(); }
        }
    }

    public class ScrollRect : Component
    {
        public float verticalNormalizedPosition;
    }
}
