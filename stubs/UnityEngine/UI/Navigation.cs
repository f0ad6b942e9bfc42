// Stand-in for Unity's UI Navigation (UnityEngine.UI): which Selectable the UI moves to.
namespace UnityEngine.UI
{
    public struct Navigation
    {
        public Selectable selectOnDown { get; set; }
    }
}
