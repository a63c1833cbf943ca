// Stand-in for Unity's UnityEngine.Debug: log lines go to standard error. (The game's own global Debug
// class hides this one in most files.)
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void LogFormat(string format, params object[] args) => Console.Error.WriteLine(format, args);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
    }
}

namespace UnityEngine.Events
{
    /// <summary>Stand-in for Unity's UnityAction; the namespace is imported by the scene files.</summary>
    public delegate void UnityAction();
}

namespace TMPro
{
    // Stand-in for TextMesh Pro's namespace: the scene files import it and use none of its types. A
    // namespace only exists in a compiled library through a type, hence this one.
    internal static class TMPro_Namespace { }
}
