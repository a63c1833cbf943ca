// Stand-in for Unity's UnityEngine.UI.Text: a string with size and alignment whose mesh is one quad per character (fixed-width glyphs, no font).
namespace UnityEngine.UI
{
    /// <summary>
    /// Glyphs are fontSize/2 wide and fontSize high, lines fontSize apart, placed in the rect by
    /// alignment. Every character of text gets one quad in order, a newline too (an empty quad at
    /// the end of its line), so glyph n is vertices 6n..6n+5 of the triangle stream: mesh effects
    /// written for Unity's Text (e.g. LetterSpacing, which steps over one glyph per line break)
    /// index it that way.
    /// </summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] protected int m_FontSize = 14;
        [SerializeField] protected TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get => m_Text;
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v) return;
                m_Text = v;
                SetVerticesDirty();
            }
        }

        public int fontSize
        {
            get => m_FontSize;
            set
            {
                if (m_FontSize == value) return;
                m_FontSize = value;
                SetVerticesDirty();
            }
        }

        public TextAnchor alignment
        {
            get => m_Alignment;
            set
            {
                if (m_Alignment == value) return;
                m_Alignment = value;
                SetVerticesDirty();
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            string s = m_Text ?? string.Empty;
            if (s.Length == 0) return;

            Rect r = rectTransform.rect;
            float glyphW = m_FontSize * 0.5f;
            float lineH = m_FontSize;
            string[] lines = s.Split('\n');

            int anchor = (int)m_Alignment;
            float hFactor = (anchor % 3) * 0.5f;   // 0 left, 0.5 center, 1 right
            float vFactor = (anchor / 3) * 0.5f;   // 0 upper, 0.5 middle, 1 lower
            float blockH = lines.Length * lineH;
            float top = r.yMax - (r.height - blockH) * vFactor;

            Color32 c = ToColor32(color);
            for (int line = 0; line < lines.Length; line++)
            {
                string l = lines[line];
                float left = r.xMin + (r.width - l.Length * glyphW) * hFactor;
                float yMax = top - line * lineH;
                float yMin = yMax - lineH;
                for (int i = 0; i < l.Length; i++)
                {
                    float x = left + i * glyphW;
                    AddQuad(vh, new Vector2(x, yMin), new Vector2(x + glyphW, yMax), c);
                }
                if (line < lines.Length - 1)
                {
                    float x = left + l.Length * glyphW;
                    AddQuad(vh, new Vector2(x, yMin), new Vector2(x, yMax), c);
                }
            }
        }
    }
}
