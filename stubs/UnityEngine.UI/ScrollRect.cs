// Stand-in for Unity's UnityEngine.UI.ScrollRect: a viewport and a content rect whose normalized scroll positions move the content (no dragging or inertia).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The normalized positions are read from and written to where the content sits inside the
    /// viewport (the viewport field, else this object's rect): vertical 1 = content's top at the
    /// viewport's top, 0 = its bottom at the viewport's bottom; horizontal 0 = left edges aligned,
    /// 1 = right edges. Content no bigger than the viewport reads 0 or 1 and does not move.
    /// Scale and rotation between viewport and content are taken as none.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] protected RectTransform m_Content;
        [SerializeField] protected RectTransform m_Viewport;
        [SerializeField] protected bool m_Horizontal = true;
        [SerializeField] protected bool m_Vertical = true;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }

        private RectTransform viewRect => m_Viewport != null ? m_Viewport : EnsureRectTransform();

        public float horizontalNormalizedPosition
        {
            get => GetNormalizedPosition(0);
            set => SetNormalizedPosition(value, 0);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalizedPosition(1);
            set => SetNormalizedPosition(value, 1);
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        /// <summary>Min and max of the viewport and the content on one axis, in the content parent's space.</summary>
        private bool GetBounds(int axis, out float viewMin, out float viewMax, out float contentMin, out float contentMax)
        {
            viewMin = viewMax = contentMin = contentMax = 0f;
            if (m_Content == null) return false;

            RectTransform view = viewRect;
            Transform space = m_Content.parent;
            Rect vr = view.rect;
            Vector3 a = view.TransformPoint(new Vector3(vr.xMin, vr.yMin));
            Vector3 b = view.TransformPoint(new Vector3(vr.xMax, vr.yMax));
            if (space != null)
            {
                a = space.InverseTransformPoint(a);
                b = space.InverseTransformPoint(b);
            }
            viewMin = axis == 0 ? Mathf.Min(a.x, b.x) : Mathf.Min(a.y, b.y);
            viewMax = axis == 0 ? Mathf.Max(a.x, b.x) : Mathf.Max(a.y, b.y);

            Rect cr = m_Content.rect;
            Vector3 p = m_Content.localPosition;
            Vector3 s = m_Content.localScale;
            contentMin = axis == 0 ? p.x + cr.xMin * s.x : p.y + cr.yMin * s.y;
            contentMax = axis == 0 ? p.x + cr.xMax * s.x : p.y + cr.yMax * s.y;
            if (contentMin > contentMax) { float t = contentMin; contentMin = contentMax; contentMax = t; }
            return true;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (!GetBounds(axis, out float viewMin, out float viewMax, out float contentMin, out float contentMax))
                return 0f;
            float hidden = (contentMax - contentMin) - (viewMax - viewMin);
            if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (!GetBounds(axis, out float viewMin, out float viewMax, out float contentMin, out float contentMax))
                return;
            float hidden = (contentMax - contentMin) - (viewMax - viewMin);
            if (hidden <= 0f) return;
            // Where the content's min edge must be for the viewport to show `value` of the hidden part.
            float targetMin = viewMin - value * hidden;
            float delta = targetMin - contentMin;
            if (Mathf.Abs(delta) < 0.001f) return;
            Vector3 p = m_Content.localPosition;
            if (axis == 0) p.x += delta; else p.y += delta;
            m_Content.localPosition = p;
        }

        public void StopMovement() { }
    }
}
