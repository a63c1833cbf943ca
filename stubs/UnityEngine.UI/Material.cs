// Stand-in for Unity's UnityEngine.Shader and UnityEngine.Material: named placeholders, nothing is drawn.
namespace UnityEngine
{
    /// <summary>A shader is only its name here; Find never fails, since there is nothing to compile.</summary>
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader.name; }
    }
}
