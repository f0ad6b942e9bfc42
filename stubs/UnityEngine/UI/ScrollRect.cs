// Stand-in for Unity's UI ScrollRect (UnityEngine.UI): holds the content it scrolls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }
}
