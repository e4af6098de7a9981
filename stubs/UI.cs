// Stand-in for Unity's UI, its events and TextMesh Pro: only the members that src/ calls.
using System;
using UnityEngine;

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        Action<T> calls;
        public void AddListener(Action<T> call) => calls += call;
        public void Invoke(T arg) => calls?.Invoke(arg);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component { public Sprite sprite; }
}

namespace TMPro
{
    public class TMP_Text : Component { public string text = ""; }

    public class TMP_InputField : Component
    {
        string value = "";
        public UnityEngine.Events.UnityEvent<string> onValueChanged = new();

        public string text
        {
            get => value;
            set { if (this.value != value) onValueChanged.Invoke(this.value = value); }
        }

        /// <summary>
        /// No-ops here; TextMesh Pro focuses the field and moves the caret to the end.
        /// </summary>
        public void Select() { }

        public void MoveTextEnd(bool shift) { }
    }
}
