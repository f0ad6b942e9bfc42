// Stand-in for Unity's Shader (UnityEngine): a named shader; Find answers a shader of that name.
namespace UnityEngine
{
    public class Shader : Object
    {
        public Shader(string name)
        {
            this.name = name;
        }

        public static Shader Find(string name)
        {
            return new Shader(name);
        }
    }
}
