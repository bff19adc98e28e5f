// Stand-in for the engine's RectTransform (every GameObject here has one, as UI objects do).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
    }
}
