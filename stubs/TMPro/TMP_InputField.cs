// Stand-in for TMPro.TMP_InputField: keeps its text (raising onValueChanged) and focus; end-edit and submit events.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Text changes raise onValueChanged; ActivateInputField does nothing here, while
    /// TMP_InputField focuses the field.
    /// </summary>
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        string m_Text = string.Empty;

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value)
                    return;
                m_Text = value;
                onValueChanged.Invoke(m_Text);
            }
        }

        public void ActivateInputField()
        {
        }
    }
}
