// Stand-in for Unity's UnityEngine.UI.LayoutGroup and GridLayoutGroup: place and size the active child rects when the engine's layout pass runs.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A layout controller over this object's active child RectTransforms. The engine's layout pass
    /// calls SetLayoutHorizontal then SetLayoutVertical on every enabled, active one each frame.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutController
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding
        {
            get => m_Padding;
            set => m_Padding = value ?? new RectOffset();
        }

        public TextAnchor childAlignment
        {
            get => m_ChildAlignment;
            set => m_ChildAlignment = value;
        }

        protected override void Awake()
        {
            base.Awake();
            // A copy made by Instantiate may share the original's RectOffset object; own one.
            if (m_Padding != null) m_Padding = new RectOffset(m_Padding.left, m_Padding.right, m_Padding.top, m_Padding.bottom);
        }

        protected RectTransform rectTransform => EnsureRectTransform();

        /// <summary>The children that take part: active in the hierarchy and RectTransforms, in sibling order.</summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                Transform t = transform;
                for (int i = 0; i < t.childCount; i++)
                {
                    if (t.GetChild(i) is RectTransform rt && rt.gameObject.activeInHierarchy) list.Add(rt);
                }
                return list;
            }
        }

        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        /// <summary>
        /// Where the block of children starts on an axis (0 x from the left, 1 y down from the top):
        /// the padding plus the free space times the alignment's share (0, 0.5 or 1).
        /// </summary>
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            RectOffset pad = padding;
            float size = axis == 0 ? rectTransform.rect.width : rectTransform.rect.height;
            float available = size - (axis == 0 ? pad.horizontal : pad.vertical);
            float surplus = available - requiredSpaceWithoutPadding;
            int anchor = (int)m_ChildAlignment;
            float share = axis == 0 ? (anchor % 3) * 0.5f : (anchor / 3) * 0.5f;
            return (axis == 0 ? pad.left : pad.top) + surplus * share;
        }

        /// <summary>
        /// Sizes a child on one axis and puts its left (axis 0) or top (axis 1) edge at pos from
        /// this rect's left or top edge.
        /// </summary>
        protected void SetChildAlongAxis(RectTransform child, int axis, float pos, float size)
        {
            if (child == null) return;
            Rect parentRect = rectTransform.rect;
            Vector2 sd = child.sizeDelta;
            Vector2 pivot = child.pivot;
            Vector3 lp = child.localPosition;
            if (axis == 0)
            {
                sd.x = size;
                lp.x = parentRect.xMin + pos + pivot.x * size;
            }
            else
            {
                sd.y = size;
                lp.y = parentRect.yMax - pos - (1f - pivot.y) * size;
            }
            child.sizeDelta = sd;
            child.localPosition = lp;
        }
    }

    /// <summary>
    /// Cells of cellSize, spacing apart, filled row by row from the top left inside the padding
    /// (the block shifted by childAlignment when smaller than the room).
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
        public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }

        /// <summary>At least 1.</summary>
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Mathf.Max(1, value); }

        public override void SetLayoutHorizontal() { SetCellsAlongAxis(0); }
        public override void SetLayoutVertical() { SetCellsAlongAxis(1); }

        private void SetCellsAlongAxis(int axis)
        {
            List<RectTransform> children = rectChildren;
            int n = children.Count;
            if (n == 0) return;

            Rect r = rectTransform.rect;
            int columns;
            int rows;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                columns = m_ConstraintCount;
                rows = Mathf.CeilToInt(n / (float)columns);
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                rows = m_ConstraintCount;
                columns = Mathf.CeilToInt(n / (float)rows);
            }
            else
            {
                float w = r.width - padding.horizontal + m_Spacing.x + 0.001f;
                columns = m_CellSize.x + m_Spacing.x <= 0f
                    ? int.MaxValue
                    : Mathf.Max(1, Mathf.FloorToInt(w / (m_CellSize.x + m_Spacing.x)));
                rows = Mathf.CeilToInt(n / (float)Mathf.Min(columns, n));
            }

            int usedColumns = Mathf.Clamp(columns, 1, n);
            int usedRows = Mathf.Clamp(rows, 1, Mathf.CeilToInt(n / (float)usedColumns));
            float required = axis == 0
                ? usedColumns * m_CellSize.x + (usedColumns - 1) * m_Spacing.x
                : usedRows * m_CellSize.y + (usedRows - 1) * m_Spacing.y;
            float start = GetStartOffset(axis, required);

            for (int i = 0; i < n; i++)
            {
                int col = i % usedColumns;
                int row = i / usedColumns;
                if (axis == 0)
                    SetChildAlongAxis(children[i], 0, start + col * (m_CellSize.x + m_Spacing.x), m_CellSize.x);
                else
                    SetChildAlongAxis(children[i], 1, start + row * (m_CellSize.y + m_Spacing.y), m_CellSize.y);
            }
        }
    }
}
