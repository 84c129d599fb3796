/*
 * A church tile whose good side adds a portal weight modifier to the tile on each neighbouring
 * hex. Its bad side runs its spawner's coroutine on its own hex. Its highlight zone gathers its
 * hex and the adjacent hexes of any tile type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChurchTile : Tile
{
    [SerializeField] private SpawnerData spawner;
    [SerializeField] private int adjacentModifier;


    public override IEnumerator TriggerGoodSide()
    {
        yield return base.TriggerGoodSide();
        
        // Adjacent portal weight
        for (int a = 0; a < ParentHex.neighbors.Length; a++)
        {
            Tile neighborTile = ParentHex.neighbors[a]?.Tile;
            if (neighborTile != null)
            {
                neighborTile.portalWeight.AddModifier(this, adjacentModifier);
            }
        }

        yield return null;
    }

    public override IEnumerator TriggerBadSide()
    {
        yield return base.TriggerBadSide();
        yield return spawner.SpawnCo(ParentHex);
    }

    public override List<Hex> GetHighlightZone(Hex hexOverride)
    {
        return GetManyHighlightZone<Tile>(hexOverride);
    }
}
