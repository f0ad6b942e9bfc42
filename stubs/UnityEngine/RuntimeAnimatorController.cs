// Stand-in for Unity's RuntimeAnimatorController (UnityEngine): a named animation controller asset.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController()
        {
        }

        public RuntimeAnimatorController(string name)
        {
            this.name = name;
        }
    }
}
