// Stand-in for the engine's Canvas and CanvasGroup: a canvas is a marker; a group keeps its alpha.
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}
