// Stand-in for Unity's UI LayoutGroup (UnityEngine.UI): the base of the layout components; lays out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
