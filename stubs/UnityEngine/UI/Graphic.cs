// Stand-in for the engine's UI graphics (Graphic, MaskableGraphic, Image): they keep their
// colour, material and sprite; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface IClippable { }

    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial;

        public Color color = Color.white;
        internal Material mat;

        internal static Material defaultGraphicMaterial
        {
            get { return defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("UI/Default"))); }
        }

        public Material material
        {
            get { return mat != null ? mat : defaultGraphicMaterial; }
            set { mat = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic, IClippable { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }
}
