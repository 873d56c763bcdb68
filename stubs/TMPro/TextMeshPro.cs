// Stand-in for TextMesh Pro (not the real package): text components keep their text, and the
// dropdown keeps its options and a value whose setter fires onValueChanged when it changes.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";

        public void ForceMeshUpdate()
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int _value;

        public List<OptionData> options { get; } = new List<OptionData>();

        public DropdownEvent onValueChanged { get; } = new DropdownEvent();

        public int value
        {
            get { return _value; }
            set
            {
                if (_value == value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
        }

        public void RefreshShownValue()
        {
        }
    }
}
