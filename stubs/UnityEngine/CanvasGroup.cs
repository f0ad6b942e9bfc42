// Stand-in for Unity's CanvasGroup (UnityEngine): holds alpha and interactable for a UI group.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}
