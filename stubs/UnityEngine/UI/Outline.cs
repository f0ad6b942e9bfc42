// Stand-in for Unity's UI Outline effect (UnityEngine.UI): a Shadow drawn on all sides; draws nothing.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}
