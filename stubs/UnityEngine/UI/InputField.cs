// Stand-in for Unity's UI InputField (UnityEngine.UI): a Selectable holding its text, being edited (isFocused) from Select()
// until DeactivateInputField().
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text { get; set; } = "";
        public bool isFocused { get; private set; }

        public override void Select()
        {
            base.Select();
            isFocused = true;
        }

        public void DeactivateInputField()
        {
            isFocused = false;
        }
    }
}
