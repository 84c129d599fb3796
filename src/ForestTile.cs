/*
 * Raises the castle's maximum health, and its current health with it, once on install, so the
 * castle must already exist by then. Its bad side spawns from its hex.
 */
using System.Collections;
using UnityEngine;

public class ForestTile : Tile
{
    [SerializeField] private SpawnerData spawner;
    [SerializeField] private int maxHealthIncrease = 1;



    public override void OnInstall(Hex destinationHex)
    {
        base.OnInstall(destinationHex);

        Map.Instance.Castle.IncreaseMaxHealth(maxHealthIncrease);
    }

    public override IEnumerator TriggerBadSide()
	{
		yield return base.TriggerBadSide();
	    yield return spawner.SpawnCo(ParentHex);
    }
}
