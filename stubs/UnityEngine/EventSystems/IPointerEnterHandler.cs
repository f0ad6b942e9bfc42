// Stand-in for Unity's IPointerEnterHandler (UnityEngine.EventSystems): a component that is told when the pointer enters it.
namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}
