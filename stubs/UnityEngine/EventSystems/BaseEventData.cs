// Stand-in for Unity's BaseEventData (UnityEngine.EventSystems): the data passed with a UI event.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
