// Stand-in for Unity's UnityEngine.UIVertex and UnityEngine.UI.VertexHelper, IMeshModifier, BaseMeshEffect: the vertex lists a Graphic builds and mesh effects rewrite.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;
        public Vector4 uv1;

        /// <summary>A white vertex at the origin facing the camera.</summary>
        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = new Vector3(0, 0, -1),
            tangent = new Vector4(1, 0, 0, -1),
            color = new Color32(255, 255, 255, 255),
            uv0 = new Vector4(0, 0, 0, 0),
            uv1 = new Vector4(0, 0, 0, 0),
        };

        public override string ToString() =>
            string.Format("UIVertex({0}, uv {1:F2},{2:F2}, rgba {3},{4},{5},{6})",
                position, uv0.x, uv0.y, color.r, color.g, color.b, color.a);
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Vertices plus a triangle index list. A quad added as 4 vertices gets the triangles (0,1,2)
    /// and (2,3,0), so its triangle stream is v0 v1 v2 v2 v3 v0: six vertices per quad.
    /// </summary>
    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public VertexHelper() { }

        public int currentVertCount => m_Verts.Count;
        public int currentIndexCount => m_Indices.Count;

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void Dispose() { Clear(); }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }

        public void AddVert(UIVertex v) { m_Verts.Add(v); }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            m_Verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            if (verts == null || verts.Length < 4) throw new ArgumentException("A quad needs four vertices.", nameof(verts));
            int start = m_Verts.Count;
            for (int i = 0; i < 4; i++) m_Verts.Add(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        /// <summary>Appends an already expanded triangle list: every three vertices are one triangle.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            int start = m_Verts.Count;
            for (int i = 0; i < verts.Count; i++)
            {
                m_Verts.Add(verts[i]);
                m_Indices.Add(start + i);
            }
        }

        /// <summary>Replaces stream's content with one vertex per triangle corner.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            if (stream == null) return;
            stream.Clear();
            for (int i = 0; i < m_Indices.Count; i++) stream.Add(m_Verts[m_Indices[i]]);
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    /// <summary>A component that rewrites the mesh of the Graphic on its object.</summary>
    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        [NonSerialized] private Graphic m_Graphic;
        [NonSerialized] internal bool m_Disabling;

        protected BaseMeshEffect() { }

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null) m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (graphic != null) graphic.SetVerticesDirty();
        }

        protected override void OnDisable()
        {
            // The rebuild below must leave this effect out even if the engine still counts it as
            // enabled while its OnDisable runs.
            m_Disabling = true;
            try
            {
                if (graphic != null) graphic.SetVerticesDirty();
            }
            finally
            {
                m_Disabling = false;
            }
            base.OnDisable();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
