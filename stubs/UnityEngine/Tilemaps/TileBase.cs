// Stand-in for Unity's TileBase (UnityEngine.Tilemaps): the base of the tile assets a Tilemap holds.
namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject
    {
    }
}
