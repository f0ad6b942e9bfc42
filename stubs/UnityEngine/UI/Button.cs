// Stand-in for Unity's UI Button (UnityEngine.UI): a Selectable whose onClick event hosts and tests invoke to click it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
