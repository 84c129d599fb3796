/*
 * A field tile whose good side adds a fixed amount of gold to the vault and whose bad side runs
 * its spawner on its own hex.
 */
using System.Collections;
using UnityEngine;

public class FieldTile : Tile
{
    [SerializeField] private SpawnerData spawner;
    [SerializeField] private int goldPerDay;

	public override IEnumerator TriggerGoodSide()
	{
		yield return base.TriggerGoodSide();
		GoldVault.Instance.AddGold(goldPerDay);

		yield return null;
	}

	public override IEnumerator TriggerBadSide()
	{
		yield return base.TriggerBadSide();
		yield return spawner.SpawnCo(ParentHex);
	}
}
