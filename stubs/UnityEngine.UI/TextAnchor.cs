// Stand-in for Unity's UnityEngine.TextAnchor and UnityEngine.RectOffset: text/child alignment and layout padding.
using System;

namespace UnityEngine
{
    /// <summary>Same order as Unity: rows top to bottom, each row left to right.</summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class RectOffset
    {
        [SerializeField] protected int m_Left, m_Right, m_Top, m_Bottom;

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }

        public int left => m_Left;
        public int top => m_Top;
        public int horizontal => m_Left + m_Right;
        public int vertical => m_Top + m_Bottom;
    }
}
