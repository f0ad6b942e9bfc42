// Stand-in for TextMesh Pro's TextMeshPro component (TMPro): a text in the world.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
