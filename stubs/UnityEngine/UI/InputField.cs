// Stand-in for Unity's UI InputField (UnityEngine.UI): a Selectable holding its text.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text { get; set; } = "";

        public void DeactivateInputField()
        {
        }
    }
}
