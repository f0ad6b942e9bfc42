// Stand-in for Unity's Gizmos (UnityEngine): editor drawing; every call does nothing.
namespace UnityEngine
{
    public class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
