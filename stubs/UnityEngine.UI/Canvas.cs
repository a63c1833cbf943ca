// Stand-in for Unity's UnityEngine.Canvas and RenderMode: a settings holder for a UI root; nothing is rendered.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        [SerializeField] protected RenderMode m_RenderMode;
        [SerializeField] protected Camera m_Camera;
        [SerializeField] protected int m_SortingOrder;
        [SerializeField] protected bool m_OverrideSorting;
        [SerializeField] protected float m_PlaneDistance = 100f;
        [SerializeField] protected string m_SortingLayerName = "Default";
    }
}
