// Stand-in for Unity's UI LayoutGroup (UnityEngine.UI): the layout component a scene's object holds; lays out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutGroup : UIBehaviour
    {
    }
}
