/*
 * A float stat whose value is a base plus the sum of per-tile modifiers, clamped between MinValue
 * and MaxValue. Every add, remove or clear raises OnModifiersChange with the new value. The
 * modifier dictionary is created lazily on first access.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public struct FloatStat
{
    public float BaseValue;
    public float MinValue;
    public float MaxValue;
    public Action<float> OnModifiersChange;
    private Dictionary<Tile, float> Modifiers => _modifiers ??= new Dictionary<Tile, float>();
    private Dictionary<Tile, float> _modifiers;

    /// <summary>
    /// For example, base 10 with modifiers 3 and -1, min 0 and max 11 gives 12, clamped to 11.
    /// </summary>
    public float ModifiedValue => Mathf.Clamp(BaseValue + Modifiers.Values.Sum(), MinValue, MaxValue);

    public void AddModifier(Tile source, float value)
    {
        if (!Modifiers.ContainsKey(source)) Modifiers.Add(source, value);
        Modifiers[source] = value;
        OnModifiersChange?.Invoke(ModifiedValue);
    }

    public void RemoveModifier(Tile source)
    {
        if (Modifiers.ContainsKey(source)) Modifiers.Remove(source);
        // Removing a tile that has no modifier still raises the event.
        OnModifiersChange?.Invoke(ModifiedValue);
    }

    public void Clear()
    {
        Modifiers.Clear();
        OnModifiersChange?.Invoke(ModifiedValue);
    }
}
