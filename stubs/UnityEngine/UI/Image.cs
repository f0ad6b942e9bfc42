// Stand-in for Unity's UI Image (UnityEngine.UI): holds its sprite and color, draws nothing.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
}
