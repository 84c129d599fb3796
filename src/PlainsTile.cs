using System.Collections;
using UnityEngine;

public class PlainsTile : Tile
{
    [SerializeField] private SpawnerData spawner;

	public override IEnumerator TriggerBadSide()
	{
		// This is not yielded, so only the spawner coroutine runs.
		base.TriggerBadSide();
		yield return spawner.SpawnCo(ParentHex);
	}
}
