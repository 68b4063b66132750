// Stand-in for TextMeshPro (TMPro) text: keeps text and style; textInfo counts the visible characters and <page> pages.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Text is kept as set, and textInfo is counted from the text alone, with no font or layout.
    /// Every tag-like &lt;...&gt; span takes no character except &lt;sprite&gt;, which takes one,
    /// and pages break only at &lt;page&gt;. TextMeshPro, by contrast, shows unknown tags as text
    /// and also breaks pages on overflow in page mode.
    /// </summary>
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight, MidlineLeft, Midline, MidlineRight }

    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int pageCount;
        public TMP_PageInfo[] pageInfo = new TMP_PageInfo[0];
    }

    public class TMP_Text : MaskableGraphic
    {
        static readonly Regex Tag = new Regex(@"<(/?)([a-zA-Z#][^<>]*)>");
        static readonly Regex FormatItem = new Regex(@"\{(\d)(?::([^}]*))?\}");

        string m_text = string.Empty;
        bool m_dirty = true;
        TMP_TextInfo m_textInfo = new TMP_TextInfo();

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; m_dirty = true; }
        }

        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public int pageToDisplay { get; set; } = 1;

        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_dirty)
                    ForceMeshUpdate();
                return m_textInfo;
            }
        }

        public void SetText(string sourceText) { text = sourceText; }
        public void SetText(StringBuilder sourceText) { text = sourceText == null ? string.Empty : sourceText.ToString(); }
        public void SetText(string sourceText, float arg0) { SetText(sourceText, new[] { arg0 }); }
        public void SetText(string sourceText, float arg0, float arg1) { SetText(sourceText, new[] { arg0, arg1 }); }
        public void SetText(string sourceText, float arg0, float arg1, float arg2) { SetText(sourceText, new[] { arg0, arg1, arg2 }); }

        // "{i}" writes argument i; "{i:n}" with a digit count writes n decimals, other formats are
        // numeric format strings.
        void SetText(string sourceText, float[] args)
        {
            text = FormatItem.Replace(sourceText ?? string.Empty, m =>
            {
                int i = m.Groups[1].Value[0] - '0';
                if (i >= args.Length)
                    return m.Value;
                string format = m.Groups[2].Value;
                int decimals;
                if (format.Length > 0 && int.TryParse(format, out decimals) && format.Trim('0').Length > 0)
                    format = "F" + decimals;
                return args[i].ToString(format, CultureInfo.InvariantCulture);
            });
        }

        // Rebuilds textInfo from the text: rich-text tags take no characters (a <sprite> takes
        // one), and <page> starts a new page.
        public void ForceMeshUpdate()
        {
            var info = new TMP_TextInfo();
            var pages = new System.Collections.Generic.List<TMP_PageInfo>();
            var page = new TMP_PageInfo { firstCharacterIndex = 0, lastCharacterIndex = -1 };
            int count = 0, pos = 0;
            foreach (Match m in Tag.Matches(m_text))
            {
                count += m.Index - pos;
                pos = m.Index + m.Length;
                string name = m.Groups[2].Value.ToLowerInvariant();
                if (m.Groups[1].Length == 0 && name.StartsWith("sprite"))
                    count++;
                else if (m.Groups[1].Length == 0 && name == "page" && count > page.firstCharacterIndex)
                {
                    page.lastCharacterIndex = count - 1;
                    pages.Add(page);
                    page = new TMP_PageInfo { firstCharacterIndex = count, lastCharacterIndex = count - 1 };
                }
            }
            count += m_text.Length - pos;
            page.lastCharacterIndex = count - 1;
            pages.Add(page);
            info.characterCount = count;
            info.pageCount = pages.Count;
            info.pageInfo = pages.ToArray();
            m_textInfo = info;
            m_dirty = false;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
