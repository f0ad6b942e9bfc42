using UnityEngine;
using UnityEngine.Tilemaps;
[CreateAssetMenu]
public class RuleNeighborTile : RuleTile<RuleNeighborTile.Neighbor> {
    public bool customField;

    public override bool RuleMatch(int neighbor, TileBase tile) {
        switch (neighbor) {
            // Matches when the neighbouring cell has no tile.
            case Neighbor.Null: return tile == null;
            // Matches when the neighbouring cell has any tile.
            case Neighbor.NotNull: return tile != null;
        }
        // Any other value falls through to the base This and NotThis checks.
        return base.RuleMatch(neighbor, tile);
    }

    public class Neighbor : RuleTile.TilingRule.Neighbor {
        /// <summary>
        /// Numbering starts at 3 because the base class already uses 1 and 2.
        /// </summary>
        public const int Null = 3;
        public const int NotNull = 4;
    }
}
