// Stand-in for Unity's UnityEngine.UI.Text: a string with size and alignment (no font, no mesh).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] protected int m_FontSize = 14;
        [SerializeField] protected TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public string text { get => m_Text; set { if (m_Text != (value ?? "")) { m_Text = value ?? ""; SetVerticesDirty(); } } }
        public int fontSize { get => m_FontSize; set { if (m_FontSize != value) { m_FontSize = value; SetVerticesDirty(); } } }
        public TextAnchor alignment { get => m_Alignment; set { if (m_Alignment != value) { m_Alignment = value; SetVerticesDirty(); } } }
    }
}
