/*
 * Raises the portal weight of the tile on each neighbouring hex when its good side triggers, and
 * adds a speed modifier to each enemy active when its bad side triggers. Both coroutines play the
 * base feedback first, and the highlight zone gathers adjacent hexes of any tile type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AltarTile : Tile
{
    [SerializeField] private int adjacentModifier;
    [SerializeField] private float AdditionalSpeed = .5f;

    public override IEnumerator TriggerGoodSide()
    {
        yield return base.TriggerGoodSide();
        
        // Adjacent portal weight
        for (int a = 0; a < ParentHex.neighbors.Length; a++)
        {
            // Border slots with no hex, and hexes without a tile, both yield null and are skipped.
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
        foreach(Enemy e in Enemy.ActiveEnemies)
        {
            e.Speed.AddModifier(this, AdditionalSpeed);
        }
        
        yield return null;
    }

    public override List<Hex> GetHighlightZone(Hex hexOverride)
    {
        return GetManyHighlightZone<Tile>(hexOverride);
    }
}
