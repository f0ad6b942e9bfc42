// Stand-in for Unity's UI Toggle (UnityEngine.UI): a Selectable holding isOn.
namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }
}
