// Stand-in for Unity's UnityEngine.UI.ScrollRect: a viewport and a content rect whose vertical normalized position moves the content (no dragging or inertia).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// verticalNormalizedPosition is where the content sits in the viewport (the viewport field, else this
    /// rect): 1 = tops aligned, 0 = bottoms aligned. Content no taller than the viewport reads 0 or 1 and does
    /// not move. Scale and rotation between viewport and content are taken as none.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] protected RectTransform m_Content;
        [SerializeField] protected RectTransform m_Viewport;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }

        public float verticalNormalizedPosition
        {
            get
            {
                if (m_Content == null) return 0f;
                float below = Below(out float hidden);
                return hidden <= 0f ? (below > 0f ? 1f : 0f) : below / hidden;
            }
            set
            {
                if (m_Content == null) return;
                // Moves the content so that the viewport's bottom is value * hidden above the content's.
                float delta = Below(out float hidden) - value * hidden;
                if (hidden <= 0f || Mathf.Abs(delta) < 0.001f) return;
                Vector3 p = m_Content.localPosition;
                p.y += delta;
                m_Content.localPosition = p;
            }
        }

        // How far the viewport's bottom is above the content's, and how much taller the content is, in the content parent's space.
        float Below(out float hidden)
        {
            RectTransform view = m_Viewport != null ? m_Viewport : (RectTransform)transform;
            Rect vr = view.rect, cr = m_Content.rect;
            Vector3 a = view.TransformPoint(new Vector3(vr.xMin, vr.yMin)), b = view.TransformPoint(new Vector3(vr.xMax, vr.yMax));
            Transform space = m_Content.parent;
            if (space != null) { a = space.InverseTransformPoint(a); b = space.InverseTransformPoint(b); }
            float y = m_Content.localPosition.y, s = m_Content.localScale.y;
            float c0 = Mathf.Min(y + cr.yMin * s, y + cr.yMax * s), c1 = Mathf.Max(y + cr.yMin * s, y + cr.yMax * s);
            hidden = c1 - c0 - Mathf.Abs(b.y - a.y);
            return Mathf.Min(a.y, b.y) - c0;
        }
    }
}
