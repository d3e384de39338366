// Stand-in for the engine's UnityEngine.Rendering namespace: two game files import it and use no
// type from it, so it only has to exist.
namespace UnityEngine.Rendering
{
    internal static class RenderingNamespace
    {
    }
}
