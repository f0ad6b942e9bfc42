// Stand-in for TextMesh Pro's TMP_Text (TMPro): the base of the TextMesh Pro texts; holds text and font size, draws nothing.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
    }
}
