/*
 * Runs a tower whose child archers share one damage level and one speed level, both starting at 0.
 * Each upgrade plays its feedback, raises one level and pushes the matching curve values to every
 * archer. The upgrade costs are read from separate curves at the current level. The tower listens
 * for phase changes from Start until OnDestroy. At each night start an unflipped tower switches on
 * archers according to nearby villages, while its bad side spawns from its own hex.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.Feedbacks;
using UnityEngine;

public class BasicTowerTile : Tile
{
    [SerializeField] private SpawnerData spawner;

    [SerializeField] private AnimationCurve levelToDamageCost;
    [SerializeField] private AnimationCurve levelToDamage;

    [SerializeField] private AnimationCurve levelToSpeedCost;
    [SerializeField] private AnimationCurve levelToSpeed;

    [SerializeField] protected MMFeedbacks OnDamageUpgrade;
    [SerializeField] protected MMFeedbacks OnSpeedUpgrade;


    List<Archer> Archers = new List<Archer>();
    
    int DamageLevel;
    int SpeedLevel;

    /// <summary>
    /// The curve value is truncated toward zero, so 12.9 at the current level costs 12.
    /// </summary>
    public int DamageUpgradeCost => (int)levelToDamageCost.Evaluate(DamageLevel);
    public int SpeedUpgradeCost => (int)levelToSpeedCost.Evaluate(SpeedLevel);

    // Bellow Life functions:
    void Start()
    {
        // Passing true includes inactive archers, so the list keeps every archer even after
        // OnPhaseStart switches some off.
        Archers = GetComponentsInChildren<Archer>(true).ToList();
        GameManager.Instance.OnPhaseStart += OnPhaseStart;
    }

    void OnDestroy()
    {
        GameManager.Instance.OnPhaseStart -= OnPhaseStart;
    }

    public void UpgradeDamage()
    {
        OnDamageUpgrade?.PlayFeedbacks();
        // The level rises before UpdateArchers, so archers get the new level's curve value.
        DamageLevel++;
        UpdateArchers();
    }

    public void UpgradeSpeed()
    {
        OnSpeedUpgrade?.PlayFeedbacks();
        SpeedLevel++;
        UpdateArchers();
    }

    void UpdateArchers()
    {
        foreach (Archer a in Archers)
        {
            a.UpdateStats(
                levelToSpeed.Evaluate(SpeedLevel),
                levelToDamage.Evaluate(DamageLevel)
            );
        }
    }

    void OnPhaseStart(GameManager.Phase phase)
    {
        if (phase == GameManager.Phase.Night && IsFlipped == false)
        {
            // Two archers plus one per adjacent village: with one village, indices 0 to 2 stay on
            // and the rest turn off. A flipped tower leaves its archers as they were.
            int adjacentVillages = ParentHex.AdjacentCount<VillageTile>().Item1 + 2;
            // activate some archers
            for (int a = 0; a < Archers.Count; a++)
            {
                Archers[a].gameObject.SetActive(adjacentVillages > a);
            }
        }
    }

    public override IEnumerator TriggerBadSide()
    {
        yield return base.TriggerBadSide();
        yield return spawner.SpawnCo(ParentHex);
    }
}
