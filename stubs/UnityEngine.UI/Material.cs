// Stand-in for Unity's UnityEngine.Shader and UnityEngine.Material: named placeholders that carry a shader and a tint, nothing is drawn.
namespace UnityEngine
{
    /// <summary>A shader is only its name here; Find never fails, since there is nothing to compile.</summary>
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            var shader = new Shader();
            shader.name = name ?? string.Empty;
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader;
            color = source.color;
            name = source.name;
        }
    }
}
