// Stand-in for Unity's UnityEngine.UIVertex and UnityEngine.UI.VertexHelper, BaseMeshEffect: the vertex lists mesh effects rewrite.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;

        public static UIVertex simpleVert = new UIVertex();
    }
}

namespace UnityEngine.UI
{
    /// <summary>Vertices plus triangles. A quad v0..v3 gets (0,1,2) and (2,3,0): its triangle stream is v0 v1 v2 v2 v3 v0.</summary>
    public class VertexHelper
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int s = m_Verts.Count;
            m_Verts.AddRange(verts);
            m_Indices.AddRange(new[] { s, s + 1, s + 2, s + 2, s + 3, s });
        }

        /// <summary>Appends a triangle list: every three vertices are one triangle.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            foreach (var v in verts) { m_Indices.Add(m_Verts.Count); m_Verts.Add(v); }
        }

        /// <summary>Replaces stream's content with one vertex per triangle corner.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices) stream.Add(m_Verts[i]);
        }
    }

    /// <summary>A component that rewrites the mesh of the Graphic on its object.</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
        [NonSerialized] Graphic m_Graphic;

        protected Graphic graphic => m_Graphic != null ? m_Graphic : m_Graphic = GetComponent<Graphic>();

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
