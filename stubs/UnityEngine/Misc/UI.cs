// Stand-in for Unity's engine: the uGUI widgets (UnityEngine.UI) the test pages use.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        /// <summary>
        /// Unlike Unity's UnityEvent, listeners here can only be added: no RemoveListener or
        /// RemoveAllListeners.
        /// </summary>
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke()
            {
                foreach (Action call in listeners.ToArray()) call();
            }
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.black;
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
