// Stand-in for TextMeshPro (TMPro): TMP_Text, TextMeshProUGUI, TMP_TextInfo, TMP_FontAsset, TMP_SpriteAsset, TextOverflowModes — plain, in-memory.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }

    public class TMP_FontAsset : ScriptableObject { }
    public class TMP_SpriteAsset : ScriptableObject { }

    public class TMP_TextInfo
    {
        public int characterCount;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        static readonly Regex s_Sprite = new Regex("<sprite[^>]*>");
        static readonly Regex s_Tag = new Regex("<[^>]*>");

        /// <summary>
        /// Only characterCount is filled in here, with every angle-bracket span dropped, while
        /// TextMeshPro builds the full mesh and shows unknown tags as literal text.
        /// </summary>
        [SerializeField] protected string m_text = "";
        [SerializeField] TextOverflowModes m_overflowMode;
        TMP_TextInfo m_textInfo = new TMP_TextInfo();

        public virtual string text { get => m_text; set => m_text = value; }
        public TextOverflowModes overflowMode { get => m_overflowMode; set => m_overflowMode = value; }
        public TMP_TextInfo textInfo => m_textInfo;

        public float alpha
        {
            get => color.a;
            set { var c = color; c.a = value; color = c; }
        }

        // Rebuilds the text info: rich-text tags are not characters, a sprite tag is one.
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            if (!ignoreActiveState && !isActiveAndEnabled) return;
            m_textInfo = new TMP_TextInfo { characterCount = s_Tag.Replace(s_Sprite.Replace(m_text ?? "", "\u0001"), "").Length };
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
