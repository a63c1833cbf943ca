// Stand-in for Unity's UnityEngine.UI.Text: a string with size and alignment whose mesh is one quad per character (fixed-width glyphs, no font).
namespace UnityEngine.UI
{
    /// <summary>
    /// Glyphs are fontSize/2 wide and fontSize high, lines fontSize apart, placed in the rect by alignment.
    /// Every character gets one quad in order, a newline too (an empty one at the end of its line), so glyph n
    /// is vertices 6n..6n+5 of the triangle stream, as effects written for Unity's Text (LetterSpacing) expect.
    /// </summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] protected int m_FontSize = 14;
        [SerializeField] protected TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public string text { get => m_Text; set { if (m_Text != (value ?? "")) { m_Text = value ?? ""; SetVerticesDirty(); } } }
        public int fontSize { get => m_FontSize; set { if (m_FontSize != value) { m_FontSize = value; SetVerticesDirty(); } } }
        public TextAnchor alignment { get => m_Alignment; set { if (m_Alignment != value) { m_Alignment = value; SetVerticesDirty(); } } }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (string.IsNullOrEmpty(m_Text)) return;
            Rect r = rectTransform.rect;
            float w = m_FontSize * 0.5f, h = m_FontSize;
            string[] lines = m_Text.Split('\n');
            int anchor = (int)m_Alignment;
            float top = r.yMax - (r.height - lines.Length * h) * (anchor / 3) * 0.5f;
            for (int line = 0; line < lines.Length; line++)
            {
                string l = lines[line];
                float left = r.xMin + (r.width - l.Length * w) * (anchor % 3) * 0.5f, y1 = top - line * h;
                for (int i = 0; i <= l.Length; i++)
                {
                    float x = left + i * w;
                    if (i < l.Length) AddQuad(vh, x, y1 - h, x + w, y1);
                    else if (line < lines.Length - 1) AddQuad(vh, x, y1 - h, x, y1);
                }
            }
        }
    }
}
