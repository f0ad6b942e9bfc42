// Stand-in for Unity's UI Text (UnityEngine.UI): holds its text, draws nothing.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
