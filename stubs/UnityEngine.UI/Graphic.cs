// Stand-in for Unity's UnityEngine.UI.Graphic, MaskableGraphic, Image and RawImage: coloured UI rectangles (never drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>No mesh is built: SetVerticesDirty does nothing.</summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] protected Color m_Color = Color.white;

        public Color color { get => m_Color; set => m_Color = value; }

        public Material material { get => m_Material; set => m_Material = value; }

        public RectTransform rectTransform => (RectTransform)transform;

        public void SetVerticesDirty() { }
    }

    /// <summary>A Graphic that a mask could clip; there are no masks here.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] protected Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class RawImage : MaskableGraphic
    {
    }
}
