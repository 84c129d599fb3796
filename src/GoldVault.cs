/*
 * Singleton gold counter kept between 0 and 9999. Each change raises OnGoldChange with true for a
 * gain or false for a loss, plus the new total.
 */
using System;
using System.Linq;
using UnityEngine;

public class GoldVault : MonoBehaviour
{
    public static GoldVault Instance { get; private set; }
    public int Gold { get; private set; }
    public Action<bool, int> OnGoldChange;

    void Awake()
    {
        Instance = this;
    }

    public void AddGold(int amount)
    {
        Gold = Mathf.Min(Gold + amount, 9999);
        OnGoldChange?.Invoke(true, Gold);
    }

    public void RemoveGold(int amount)
    {
        if (amount > Gold) Debug.LogWarning("time for a loan then ?");
        // Overdrawing logs a warning and floors at zero, so 5 minus 8 gives 0.
        Gold = Mathf.Max(0, Gold - amount);
        OnGoldChange?.Invoke(false, Gold);
    }
}
