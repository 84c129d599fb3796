/*
 * A plains tile whose only effect is its bad side, which runs its spawner on its own hex.
 */
using System.Collections;
using UnityEngine;

public class PlainsTile : Tile
{
    [SerializeField] private SpawnerData spawner;

	public override IEnumerator TriggerBadSide()
	{
		yield return base.TriggerBadSide();
		yield return spawner.SpawnCo(ParentHex);
	}
}
