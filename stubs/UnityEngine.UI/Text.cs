// Stand-in for Unity's UnityEngine.UI.Text: a string with size and alignment (no font, no mesh).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] protected int m_FontSize = 14;
        [SerializeField] protected TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
    }
}
