// Stand-in for Unity's UnityEngine.UI.Graphic, MaskableGraphic, Image and RawImage: coloured UI rectangles whose mesh is built as vertex lists (never drawn).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A UI element with a colour and a material. Its mesh is rebuilt at once by SetVerticesDirty
    /// (while active) and when it is enabled: OnPopulateMesh fills a VertexHelper, then every active
    /// IMeshModifier on the object rewrites it. The result can be read with meshStream.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultGraphicMaterial;

        [SerializeField] protected Material m_Material;
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected bool m_RaycastTarget = true;

        private readonly List<UIVertex> m_MeshStream = new List<UIVertex>();

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultGraphicMaterial == null)
                    s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
                return s_DefaultGraphicMaterial;
            }
        }

        public virtual Material defaultMaterial => defaultGraphicMaterial;

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color.Equals(value)) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set
            {
                if (ReferenceEquals(m_Material, value)) return;
                m_Material = value;
            }
        }

        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }

        public RectTransform rectTransform => EnsureRectTransform();

        /// <summary>The triangle stream (six vertices a quad) of the last mesh built; a copy.</summary>
        public List<UIVertex> meshStream => new List<UIVertex>(m_MeshStream);

        protected override void OnEnable()
        {
            base.OnEnable();
            RebuildMesh();
        }

        protected override void OnDisable()
        {
            m_MeshStream.Clear();
            base.OnDisable();
        }

        /// <summary>Rebuilds the mesh now; does nothing while the graphic is inactive (OnEnable rebuilds).</summary>
        public virtual void SetVerticesDirty()
        {
            if (!IsActive()) return;
            RebuildMesh();
        }

        public virtual void SetAllDirty() { SetVerticesDirty(); }

        private void RebuildMesh()
        {
            using (var vh = new VertexHelper())
            {
                Rect r = rectTransform.rect;
                if (r.width >= 0 && r.height >= 0) OnPopulateMesh(vh);

                foreach (Component c in GetComponents<Component>())
                {
                    if (!(c is IMeshModifier modifier)) continue;
                    if (c is BaseMeshEffect effect && effect.m_Disabling) continue;
                    if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                    modifier.ModifyMesh(vh);
                }

                vh.GetUIVertexStream(m_MeshStream);
            }
        }

        /// <summary>Default mesh: one quad covering the rect in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform.rect;
            AddQuad(vh, new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMax), ToColor32(color));
        }

        /// <summary>Adds bottom-left, top-left, top-right, bottom-right with uv 0..1 and two triangles.</summary>
        internal static void AddQuad(VertexHelper vh, Vector2 min, Vector2 max, Color32 color)
        {
            int start = vh.currentVertCount;
            vh.AddVert(new Vector3(min.x, min.y), color, new Vector4(0, 0, 0, 0));
            vh.AddVert(new Vector3(min.x, max.y), color, new Vector4(0, 1, 0, 0));
            vh.AddVert(new Vector3(max.x, max.y), color, new Vector4(1, 1, 0, 0));
            vh.AddVert(new Vector3(max.x, min.y), color, new Vector4(1, 0, 0, 0));
            vh.AddTriangle(start, start + 1, start + 2);
            vh.AddTriangle(start + 2, start + 3, start);
        }

        internal static Color32 ToColor32(Color c)
        {
            return new Color32(
                (byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f),
                (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f),
                (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f),
                (byte)Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255f));
        }
    }

    /// <summary>A Graphic that a mask could clip; there are no masks here.</summary>
    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] protected bool m_Maskable = true;
        public bool maskable { get => m_Maskable; set => m_Maskable = value; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] protected Sprite m_Sprite;
        [SerializeField] protected Type m_Type = Type.Simple;
        [SerializeField] protected bool m_PreserveAspect;
        [SerializeField] protected float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                if (ReferenceEquals(m_Sprite, value)) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Type type
        {
            get => m_Type;
            set
            {
                if (m_Type == value) return;
                m_Type = value;
                SetVerticesDirty();
            }
        }

        public bool preserveAspect
        {
            get => m_PreserveAspect;
            set
            {
                if (m_PreserveAspect == value) return;
                m_PreserveAspect = value;
                SetVerticesDirty();
            }
        }

        /// <summary>Kept in 0..1; a Filled image shows that part of its width.</summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_FillAmount == v) return;
                m_FillAmount = v;
                SetVerticesDirty();
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform.rect;
            float xMax = m_Type == Type.Filled ? r.xMin + r.width * m_FillAmount : r.xMax;
            AddQuad(vh, new Vector2(r.xMin, r.yMin), new Vector2(xMax, r.yMax), ToColor32(color));
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] protected Texture m_Texture;

        public Texture texture
        {
            get => m_Texture;
            set
            {
                if (ReferenceEquals(m_Texture, value)) return;
                m_Texture = value;
                SetAllDirty();
            }
        }
    }
}
