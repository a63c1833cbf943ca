// Stand-in for Unity's UnityEngine.UI.Graphic, MaskableGraphic, Image and RawImage: coloured UI rectangles whose mesh is built as vertex lists (never drawn).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The mesh is rebuilt at once by SetVerticesDirty (while active) and on enable: OnPopulateMesh fills a
    /// VertexHelper, every enabled BaseMeshEffect on the object rewrites it, meshStream keeps the triangle stream.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected bool m_RaycastTarget = true;

        public List<UIVertex> meshStream { get; } = new List<UIVertex>();

        public Color color
        {
            get => m_Color;
            set { if (!m_Color.Equals(value)) { m_Color = value; SetVerticesDirty(); } }
        }

        public Material material { get => m_Material; set => m_Material = value; }

        public RectTransform rectTransform => EnsureRectTransform();

        void OnEnable() => SetVerticesDirty();
        void OnDisable() => meshStream.Clear();

        public void SetVerticesDirty()
        {
            if (!IsActive()) return;
            var vh = new VertexHelper();
            if (rectTransform.rect.width >= 0 && rectTransform.rect.height >= 0) OnPopulateMesh(vh);
            foreach (var effect in GetComponents<BaseMeshEffect>())
                if (!effect.m_Disabling && effect.isActiveAndEnabled) effect.ModifyMesh(vh);
            vh.GetUIVertexStream(meshStream);
        }

        /// <summary>Default mesh: one quad over the rect.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            AddQuad(vh, r.xMin, r.yMin, r.xMax, r.yMax);
        }

        /// <summary>Bottom-left, top-left, top-right, bottom-right in the graphic's colour.</summary>
        internal void AddQuad(VertexHelper vh, float x0, float y0, float x1, float y1)
        {
            Color c = color;
            var v = new UIVertex { color = new Color32(B(c.r), B(c.g), B(c.b), B(c.a)) };
            var quad = new UIVertex[4];
            float[] xs = { x0, x0, x1, x1 }, ys = { y0, y1, y1, y0 };
            for (int i = 0; i < 4; i++) { v.position = new Vector3(xs[i], ys[i]); quad[i] = v; }
            vh.AddUIVertexQuad(quad);
        }

        static byte B(float f) => (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f);
    }

    /// <summary>A Graphic that a mask could clip; there are no masks here.</summary>
    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] protected bool m_Maskable = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] protected Sprite m_Sprite;
        [SerializeField] protected Type m_Type;
        [SerializeField] protected bool m_PreserveAspect;
        [SerializeField] protected float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

        // A Filled image shows m_FillAmount of its width.
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            AddQuad(vh, r.xMin, r.yMin, m_Type == Type.Filled ? r.xMin + r.width * m_FillAmount : r.xMax, r.yMax);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] protected Texture m_Texture;
    }
}
