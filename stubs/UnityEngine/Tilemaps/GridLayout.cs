// Stand-in for Unity's GridLayout (UnityEngine.Tilemaps): a grid of 1-unit cells placed at its transform's position (cell z always 0, as with a 2D Grid).
using System;

namespace UnityEngine.Tilemaps
{
    public class GridLayout : Behaviour
    {
        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            Vector3 local = worldPosition - transform.position;
            return new Vector3Int((int)Math.Floor(local.x), (int)Math.Floor(local.y), 0);
        }
    }
}
