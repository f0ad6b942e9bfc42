// Stand-in for the 2d-extras RuleTile and RuleTile<T> (global namespace): RuleMatch answers the neighbour kinds This (1) and NotThis (2); no tiling is done.
using UnityEngine.Tilemaps;

public class RuleTile : TileBase
{
    public virtual bool RuleMatch(int neighbor, TileBase other)
    {
        switch (neighbor)
        {
            case TilingRule.Neighbor.This: return other == this;
            case TilingRule.Neighbor.NotThis: return other != this;
        }
        return true;
    }

    public class TilingRule
    {
        public class Neighbor
        {
            public const int This = 1;
            public const int NotThis = 2;
        }
    }
}

public class RuleTile<T> : RuleTile
{
}
