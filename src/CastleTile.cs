/*
 * Keeps castle health in an observable value, which is filled to the maximum on install. Heals are
 * capped at the maximum, while a max-health increase also adds the same amount to current health.
 * Damage is ignored once health is at or below zero, so only the hit that first reaches zero calls
 * GameOver.
 */
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;

public class CastleTile : Tile
{
    [SerializeField] private int MaxHealth = 20;
    [SerializeField] MMFeedbacks OnDamageFeedback;
    [SerializeField] MMFeedbacks OnMaxHPIncreaseFeedback;
    [SerializeField] MMFeedbacks OnHealFeedback;

    public Observable<int> currentHealth;

    public int MaxHP => MaxHealth;

    public override void OnInstall(Hex destinationHex)
    {
        base.OnInstall(destinationHex);
        currentHealth.Value = MaxHealth;
    }

    public void IncreaseMaxHealth(int amount)
    {
        OnMaxHPIncreaseFeedback?.PlayFeedbacks();
        MaxHealth += amount;
        currentHealth.Value += amount;
    }
    public void Heal(int amount)
    {
        OnHealFeedback?.PlayFeedbacks();
        currentHealth.Value = Mathf.Min(MaxHealth, currentHealth.Value + amount);
    }

    public void Damage(int amount)
    {
        if (currentHealth.Value <= 0)
        {
            return;
        }

        OnDamageFeedback?.PlayFeedbacks();
        currentHealth.Value -= amount;
        if (currentHealth.Value <= 0)
        {
            GameManager.Instance.GameOver();
        }

        Debug.Log($"Ouch: {currentHealth.Value} HP remaining.");
    }
}
