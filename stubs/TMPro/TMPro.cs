// Stand-in for TextMeshPro (TMPro): the texts, the dropdown and the input field hold their values.
// Written for this project.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4 }
    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Midline = 4610 }
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate }
    public class TMP_FontAsset : Object { }

    public class TMP_Text : MaskableGraphic
    {
        string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public void SetText(string t) => text = t;
        public float fontSize { get; set; } = 36;
        public TMP_FontAsset font { get; set; }
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public float characterSpacing { get; set; }
        public float lineSpacing { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public bool enableAutoSizing { get; set; }
        public bool enableWordWrapping { get; set; } = true;
        public TextOverflowModes overflowMode { get; set; }
        public Color faceColor { get; set; } = Color.white;
        public float outlineWidth { get; set; }
        public Color32 outlineColor { get; set; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        /// <summary>
        /// An estimate from the character count, 10 characters at size 36 giving 216, where
        /// TextMeshPro measures the laid-out glyphs.
        /// </summary>
        public float preferredWidth => text.Length * fontSize * 0.6f;
        public float preferredHeight => fontSize;
        public void ForceMeshUpdate() { }
    }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public TMP_Text captionText { get; set; }
        int m_value;
        public int value
        {
            get => m_value;
            set
            {
                // Unlike TMP_Dropdown, there is no clamping to the option range: any index is kept
                // and the caption changes only when it is in range.
                if (m_value == value) return;
                m_value = value;
                RefreshShownValue();
                onValueChanged.Invoke(value);
            }
        }
        public void SetValueWithoutNotify(int v) { m_value = v; RefreshShownValue(); }
        public void RefreshShownValue() { if (captionText != null && m_value >= 0 && m_value < options.Count) captionText.text = options[m_value].text; }
        public void AddOptions(List<string> o) { foreach (var s in o) options.Add(new OptionData(s)); }
        public void ClearOptions() { options.Clear(); m_value = 0; }
    }

    public class TMP_InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        string m_text = "";
        /// <summary>
        /// characterLimit is not applied, whereas TMP_InputField cuts longer text to a positive
        /// limit.
        /// </summary>
        public string text { get => m_text; set { if (m_text == (value ?? "")) return; m_text = value ?? ""; onValueChanged.Invoke(m_text); } }
        public int characterLimit { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public TMP_Text textComponent { get; set; }
        public bool isFocused { get; set; }
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
    }
}
