// Stand-in for the engine's UI Text: it keeps the text set on it; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text = "";
    }
}
