/*
 * Changes enemy speed inside its trigger: on entry it adds a modifier keyed by this tile, using
 * speedBonus if flipped and speedMalus otherwise, and removes it on exit.
 */
using Unity.AI.Navigation;
using UnityEngine;

public class SwampTile : Tile
{
    [SerializeField] private float speedBonus;
    [SerializeField] private float speedMalus;

	private void OnTriggerEnter(Collider other)
	{
		Enemy enemy = other.GetComponentInParent<Enemy>();
		if(enemy != null)
		{
			enemy.Speed.AddModifier(this, IsFlipped ? speedBonus : speedMalus);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		Enemy enemy = other.GetComponentInParent<Enemy>();
		if(enemy != null)
		{
			enemy.Speed.RemoveModifier(this);
		}
	}
}
