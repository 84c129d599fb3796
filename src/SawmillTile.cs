/*
 * Heals the castle by a fixed amount per adjacent forest, so 3 forests at 2 each heal 6. With no
 * adjacent forest it skips both the heal and the good feedback. Its bad side adds a max-health
 * modifier to each active enemy, and its highlight gathers adjacent forests.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SawmillTile : Tile
{
    [SerializeField] private int castleHealthPerForest;
    [SerializeField] private int enemyHealthBoost;

	public override IEnumerator TriggerGoodSide()
	{
		int amount = ParentHex.AdjacentCount<ForestTile>().Item1;
		if(amount > 0)
		{
			yield return base.TriggerGoodSide();
			Map.Instance.Castle.Heal(castleHealthPerForest * amount);
		}

		yield return null;
	}

	public override IEnumerator TriggerBadSide()
	{
		yield return base.TriggerBadSide();
		foreach(Enemy e in Enemy.ActiveEnemies)
		{
			e.MaxHealth.AddModifier(this, enemyHealthBoost);
		}
		yield return null;
	}

	public override List<Hex> GetHighlightZone(Hex hexOverride)
	{
		return GetManyHighlightZone<ForestTile>(hexOverride);
	}
}
