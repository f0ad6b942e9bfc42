// Stand-in for Unity's PointerEventData (UnityEngine.EventSystems): the data passed with a pointer event.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
