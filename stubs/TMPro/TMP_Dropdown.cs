// Stand-in for TMPro.TMP_Dropdown: a list of options whose selected value raises onValueChanged and shows in the caption.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Keeps options and a clamped value shown in the caption; Hide does nothing, whereas
    /// TMP_Dropdown closes its open list.
    /// </summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField]
        TMP_Text m_CaptionText;
        List<OptionData> m_Options = new List<OptionData>();
        int m_Value;

        public DropdownEvent onValueChanged = new DropdownEvent();

        public TMP_Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; } }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }

        public int value
        {
            get { return m_Value; }
            set
            {
                int v = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1));
                if (m_Value == v)
                    return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : string.Empty;
        }

        public void Hide()
        {
        }
    }
}
