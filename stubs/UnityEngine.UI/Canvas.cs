// Stand-in for Unity's UnityEngine.Canvas: marks a UI root; nothing is rendered.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
