/*
 * Checks single game rules directly rather than through a full night: the portal range per cycle,
 * how the portal area is chosen and grown, castle healing and falling, stat clamping and
 * modifiers, and the gold limits. Most tests start the scene with Play.Start, then call the rule
 * or set state through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void ThePortalRangeGrowsWithTheCycles()
    {
        Play.Start();
        // Select is lazy, so each cycle is set just before its range is read while Assert.Equal
        // enumerates; the expected ranges fit cycle / 2 + 1, so cycle 3 gives 2.
        var ranges = new[] { 0, 1, 2, 3, 4 }.Select(cycle =>
        {
            Play.SetProperty(GameManager.Instance, "CurrentCycle", cycle);
            return GameManager.Instance.CurrentPortalRange;
        });

        Assert.Equal(new[] { 1, 1, 2, 2, 3 }, ranges);
    }

    [Fact]
    public void PortalsGrowFromAWeightedEpicentreAsAConnectedPatchOffTheCastle()
    {
        var scene = Play.Start();
        var hexes = Play.Hexes();
        var tiles = new[] { 39, 48, 49, 41 }.Select(i => Play.Install<PlainsTile>(scene, i)).ToList();
        // Only the tile on hex 41 keeps its weight, so every draw must pick it as the sole portal.
        tiles.Take(3).ToList().ForEach(t => t.portalWeight.BaseValue = 0);

        // Twenty draws make a lucky pass unlikely if zero-weight hexes could be chosen.
        for (int i = 0; i < 20; i++)
        {
            Play.Call(GameManager.Instance, "ChooseNextPortalArea", false);
            Assert.Equal(new[] { hexes[41] }, GameManager.Instance.CurrentPortals);
        }

        // With range 10 the patch grows from hex 39 over all four laid tiles but not onto the
        // castle.
        var patch = Map.Instance.GetPortalTiles(hexes[39], 10).ToList();
        Assert.Equal(4, patch.Count);
        Assert.DoesNotContain(Map.Instance.CastleHex, patch);
        // Each hex after the first must neighbour one earlier in the list, so the patch comes out
        // in connected growth order.
        for (int i = 1; i < patch.Count; i++)
            Assert.Contains(patch.Take(i), h => h.neighbors.Contains(patch[i]));
    }

    [Fact]
    public void TheCastleHealsUpToItsMaximumAndFallsOnlyOnce()
    {
        Play.Start();
        var castle = Map.Instance.Castle;
        int falls = 0;
        GameManager.Instance.OnPhaseStart += p => falls += p == GameManager.Phase.GameOver ? 1 : 0;

        castle.Damage(3);
        // Healing past the loss stops at MaxHP.
        castle.Heal(10);
        Assert.Equal(castle.MaxHP, (int)castle.currentHealth);

        castle.Damage(25);
        castle.Damage(5);
        Play.Wait(4);
        // The second blow lands on a fallen castle: health may go below zero, yet GameOver starts
        // only once.
        Assert.Equal(-5, (int)castle.currentHealth);
        Assert.Equal(1, falls);
    }

    [Fact]
    public void StatsClampAndHoldOneModifierASource()
    {
        // The scene is built only to get two distinct Tile objects as modifier sources.
        var scene = Scene.Build(1);
        Tile first = scene.Tiles[0], second = scene.Tiles[1];
        var whole = new IntStat { BaseValue = 3, MinValue = 1, MaxValue = 6 };
        var part = new FloatStat { BaseValue = 1, MinValue = 0, MaxValue = 2 };
        var seen = new List<float>();
        part.OnModifiersChange += seen.Add;

        whole.AddModifier(first, 1);
        // A second modifier from the same source replaces the first: 3 + 2 = 5.
        whole.AddModifier(first, 2);
        Assert.Equal(5, whole.ModifiedValue);
        // 3 + 2 + 5 = 10, clamped to MaxValue 6.
        whole.AddModifier(second, 5);
        Assert.Equal(6, whole.ModifiedValue);
        whole.RemoveModifier(first);
        // With first removed and second's 5 replaced by -9, 3 - 9 = -6 is clamped to MinValue 1.
        whole.AddModifier(second, -9);
        Assert.Equal(1, whole.ModifiedValue);

        part.AddModifier(first, 0.5f);
        part.AddModifier(second, -0.2f);
        part.AddModifier(second, 5f);
        part.RemoveModifier(first);
        part.Clear();
        // OnModifiersChange reports the value after each call: 1.5, then 1 + 0.5 - 0.2 = 1.3, then
        // 6.5 clamped to 2, then 1 + 5 still clamped to 2 and raised again though unchanged, then
        // the base 1 after Clear.
        Assert.Equal(new[] { 1.5f, 1.3f, 2f, 2f, 1f }, seen);
    }

    [Fact]
    public void GoldIsCappedAndNeverBelowZero()
    {
        Play.Start();
        var vault = GoldVault.Instance;

        vault.AddGold(12000);
        Assert.Equal(9999, vault.Gold);
        vault.RemoveGold(10000);
        Assert.Equal(0, vault.Gold);
    }
}
