/*
 * Rule tile that adds a Sibing neighbour condition. That condition matches when the neighbouring
 * tile is listed in sibings; all other conditions use the base rule.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

[CreateAssetMenu]
public class MyTile : RuleTile<MyTile.Neighbor> {

    public List<TileBase> sibings = new List<TileBase>();


    public override bool RuleMatch(int neighbor, TileBase tile) {
        if (neighbor == Neighbor.Sibing) return sibings.Contains(tile);
        return base.RuleMatch(neighbor, tile);
    }

    public class Neighbor : RuleTile.TilingRule.Neighbor
    {
        public const int Sibing = 3;
    }
}
