// Stand-in for Unity's UnityEngine.UI.LayoutGroup and GridLayoutGroup: place and size the active child rects when the engine's layout pass runs.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>The engine's layout pass calls SetLayoutHorizontal then SetLayoutVertical on every enabled, active one each frame.</summary>
    public abstract class LayoutGroup : UIBehaviour, ILayoutController
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get => m_Padding; set => m_Padding = value; }

        protected RectTransform rectTransform => (RectTransform)transform;

        /// <summary>The child RectTransforms active in the hierarchy, in sibling order.</summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                    if (transform.GetChild(i) is RectTransform rt && rt.gameObject.activeInHierarchy) list.Add(rt);
                return list;
            }
        }

        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        /// <summary>
        /// Where the children's block starts on an axis (0: x from the left, 1: y down from the top):
        /// the padding plus the free space times the alignment's share (0, 0.5 or 1).
        /// </summary>
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            Rect r = rectTransform.rect;
            float free = (axis == 0 ? r.width - m_Padding.horizontal : r.height - m_Padding.vertical) - requiredSpaceWithoutPadding;
            int anchor = (int)m_ChildAlignment;
            return (axis == 0 ? m_Padding.left : m_Padding.top) + free * (axis == 0 ? anchor % 3 : anchor / 3) * 0.5f;
        }

        /// <summary>Sizes a child on one axis and puts its left (axis 0) or top (axis 1) edge pos from this rect's.</summary>
        protected void SetChildAlongAxis(RectTransform child, int axis, float pos, float size)
        {
            Rect r = rectTransform.rect;
            Vector2 sd = child.sizeDelta;
            Vector3 lp = child.localPosition;
            if (axis == 0) { sd.x = size; lp.x = r.xMin + pos + child.pivot.x * size; }
            else { sd.y = size; lp.y = r.yMax - pos - (1f - child.pivot.y) * size; }
            child.sizeDelta = sd;
            child.localPosition = lp;
        }
    }

    /// <summary>Cells of cellSize, spacing apart, constraintCount to a row, filled row by row from the top left inside the padding.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { FixedColumnCount }

        [SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
        public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Mathf.Max(1, value); }

        public override void SetLayoutHorizontal() => SetCellsAlongAxis(0);
        public override void SetLayoutVertical() => SetCellsAlongAxis(1);

        void SetCellsAlongAxis(int axis)
        {
            List<RectTransform> children = rectChildren;
            int n = children.Count;
            if (n == 0) return;
            int columns = Mathf.Clamp(m_ConstraintCount, 1, n);
            int rows = Mathf.CeilToInt(n / (float)columns);
            float start = GetStartOffset(axis, axis == 0
                ? columns * m_CellSize.x + (columns - 1) * m_Spacing.x
                : rows * m_CellSize.y + (rows - 1) * m_Spacing.y);
            for (int i = 0; i < n; i++)
            {
                if (axis == 0) SetChildAlongAxis(children[i], 0, start + i % columns * (m_CellSize.x + m_Spacing.x), m_CellSize.x);
                else SetChildAlongAxis(children[i], 1, start + i / columns * (m_CellSize.y + m_Spacing.y), m_CellSize.y);
            }
        }
    }
}
