// Stand-in for Unity's UI RawImage (UnityEngine.UI): holds its color, draws nothing.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
    }
}
