// Stand-in for Unity's Tilemap (UnityEngine.Tilemaps): tiles kept by cell; a null tile clears its cell. Draws and collides nothing.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public sealed class Tilemap : GridLayout
    {
        private Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public TileBase GetTile(Vector3Int position)
        {
            TileBase tile;
            return tiles.TryGetValue(position, out tile) ? tile : null;
        }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                tiles.Remove(position);
            }
            else
            {
                tiles[position] = tile;
            }
        }

        public void SetTiles(Vector3Int[] positionArray, TileBase[] tileArray)
        {
            for (int i = 0; i < positionArray.Length; i++)
            {
                SetTile(positionArray[i], tileArray[i]);
            }
        }
    }
}
