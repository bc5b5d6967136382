// Stand-in for TMPro.TMP_Text and TextMeshProUGUI (TextMesh Pro): text and style settings are kept;
// textInfo is worked out from the text (tags left out, one line per line break; nothing wraps).
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }

    public enum TextAlignmentOptions { TopLeft = 257, Center = 514, Right = 516 }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int lineNumber;
        public bool isVisible;
        public Vector3 topLeft;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int lineCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private static readonly Regex Tags = new Regex("<[^<>]*>");

        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_fontSizeMin;
        [SerializeField] protected float m_fontSizeMax = 72f;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected float m_outlineWidth;
        [SerializeField] protected Color32 m_outlineColor = new Color32(0, 0, 0, 255);

        public virtual string text { get => m_text; set => m_text = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public float fontSizeMin { get => m_fontSizeMin; set => m_fontSizeMin = value; }
        public float fontSizeMax { get => m_fontSizeMax; set => m_fontSizeMax = value; }
        public bool enableAutoSizing { get => m_enableAutoSizing; set => m_enableAutoSizing = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public bool enableWordWrapping { get => m_enableWordWrapping; set => m_enableWordWrapping = value; }
        public float outlineWidth { get => m_outlineWidth; set => m_outlineWidth = value; }
        public Color32 outlineColor { get => m_outlineColor; set => m_outlineColor = value; }

        public void SetText(string sourceText) => text = sourceText;

        /// <summary>
        /// Empty here: textInfo is rebuilt from the text on every read, while TextMesh Pro
        /// regenerates the mesh and its text info in this call.
        /// </summary>
        public virtual void ForceMeshUpdate() { }

        public TMP_TextInfo textInfo
        {
            get
            {
                // Any angle-bracket span is dropped as a tag, even one TextMesh Pro would print,
                // and lines break only at '\n' with no word wrap; fontSize never changes with auto
                // sizing.
                string shown = Tags.Replace(m_text ?? string.Empty, string.Empty);
                var info = new TMP_TextInfo { characterCount = shown.Length, characterInfo = new TMP_CharacterInfo[shown.Length] };
                int line = 0;
                for (int i = 0; i < shown.Length; i++)
                {
                    // topLeft stays zero because nothing is laid out, unlike TextMesh Pro, which
                    // gives each character's position.
                    info.characterInfo[i] = new TMP_CharacterInfo { character = shown[i], index = i, lineNumber = line, isVisible = !char.IsWhiteSpace(shown[i]) };
                    if (shown[i] == '\n') line++;
                }
                info.lineCount = shown.Length == 0 ? 0 : line + 1;
                return info;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
