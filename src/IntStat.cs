/*
 * Integer version of the modifier stat: a base plus per-tile modifiers, clamped between MinValue
 * and MaxValue. OnModifiersChange is raised after every add, remove or clear, even when the value
 * is unchanged.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public struct IntStat
{
    public int BaseValue;
    public int MinValue;
    public int MaxValue;
    public Action<int> OnModifiersChange;
    private Dictionary<Tile, int> Modifiers => _modifiers ??= new Dictionary<Tile, int>();
    private Dictionary<Tile, int> _modifiers;

    public int ModifiedValue => Mathf.Clamp(BaseValue + Modifiers.Values.Sum(), MinValue, MaxValue);

    public void AddModifier(Tile source, int value)
    {
        if (!Modifiers.ContainsKey(source)) Modifiers.Add(source, value);
        // Adding again for the same tile replaces its value instead of stacking, so 2 then 5
        // leaves 5.
        Modifiers[source] = value;
        OnModifiersChange?.Invoke(ModifiedValue);
    }

    public void RemoveModifier(Tile source)
    {
        if (Modifiers.ContainsKey(source)) Modifiers.Remove(source);
        OnModifiersChange?.Invoke(ModifiedValue);
    }

    public void Clear()
    {
        Modifiers.Clear();
        OnModifiersChange?.Invoke(ModifiedValue);
    }
}
