/*
 * Pays gold per adjacent field, so 2 fields at 5 gold give 10. With no adjacent field it skips
 * both the gold and the good feedback. Its bad side adds a castle damage modifier to each active
 * enemy, and its highlight gathers adjacent fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindmillTile : Tile
{
    [SerializeField] private int enemyDamageBoost;
    [SerializeField] private int goldPerField;

	public override IEnumerator TriggerGoodSide()
	{
		int amount = ParentHex.AdjacentCount<FieldTile>().Item1;
		if (amount > 0)
		{
			yield return base.TriggerGoodSide();
			GoldVault.Instance.AddGold(amount * goldPerField);
		}

		yield return null;
	}

	public override IEnumerator TriggerBadSide()
	{
		yield return base.TriggerBadSide();
		foreach (Enemy e in Enemy.ActiveEnemies)
		{
			e.CastleDamage.AddModifier(this, enemyDamageBoost);
		}
		yield return null;
	}

	public override List<Hex> GetHighlightZone(Hex hexOverride)
	{
		return GetManyHighlightZone<FieldTile>(hexOverride);
	}
}
