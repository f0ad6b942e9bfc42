// Stand-in for Unity's Graphic (UnityEngine.UI): the base of the UI graphics; holds their color.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }
}
