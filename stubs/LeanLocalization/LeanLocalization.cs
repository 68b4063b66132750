// Stand-in for Lean Localization (Lean.Localization): phrases of the current language loaded from a "Name = Text" source, and text components showing them.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        // The current language's phrases, by name.
        internal static readonly Dictionary<string, string> phrases = new Dictionary<string, string>();

        static LeanLocalization()
        {
            Engine.Resetting += phrases.Clear;
        }

        public static string CurrentLanguage { get; set; } = "English";

        // The phrase's text in the current language; without one, the fallback, else the name itself.
        public static string GetTranslationText(string name, string fallback = null)
        {
            if (name != null && phrases.TryGetValue(name, out string text)) return text;
            return fallback ?? name;
        }
    }

    public class LeanLocalizationLoader : MonoBehaviour
    {
        public TextAsset Source;

        protected virtual void Start()
        {
            LoadFromSource();
        }

        // Reads Source's "Name = Text" lines (a "\n" in the text is a line break) into the current language.
        public void LoadFromSource()
        {
            if (Source == null) return;
            foreach (string line in Source.text.Split('\n'))
            {
                int equals = line.IndexOf('=');
                if (equals <= 0) continue;
                string name = line.Substring(0, equals).Trim();
                if (name.Length == 0 || name.StartsWith("//")) continue;
                LeanLocalization.phrases[name] = line.Substring(equals + 1).Trim().Replace("\\n", "\n");
            }
        }
    }

    public class LeanLocalizedTextMeshPro : MonoBehaviour
    {
        [SerializeField] string phraseName;

        // Setting the name shows its translation on the TextMeshPro text of this object.
        public string PhraseName
        {
            get { return phraseName; }
            set { phraseName = value; UpdateLocalization(); }
        }

        void OnEnable()
        {
            UpdateLocalization();
        }

        void UpdateLocalization()
        {
            TMP_Text text = GetComponent<TMP_Text>();
            if (text != null && !string.IsNullOrEmpty(phraseName)) text.text = LeanLocalization.GetTranslationText(phraseName);
        }
    }
}
