// Stand-in for Unity's UI Dropdown (UnityEngine.UI): holds its options and selected value, shows nothing.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }

        // As in Unity: ignored while there are no options, else clamped to them.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Options.Count == 0)
                {
                    return;
                }
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                m_Options.Add(new OptionData(option));
            }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        public void RefreshShownValue()
        {
        }

        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }
    }
}
