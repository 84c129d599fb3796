/*
 * A village tile whose bad side spawns from its hex and whose highlight zone gathers adjacent
 * tower tiles, which count villages for their archers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VillageTile : Tile
{
    [SerializeField] private SpawnerData spawner;

	public override IEnumerator TriggerBadSide()
	{
		yield return base.TriggerBadSide();
		yield return spawner.SpawnCo(ParentHex);
	}

	public override List<Hex> GetHighlightZone(Hex hexOverride)
	{
		return GetManyHighlightZone<BasicTowerTile>(hexOverride);
	}
}
