using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void TheCastleStandsInTheMiddleWithItsNeighboursOpenAndFiveTilesDealt()
    {
        Play.Start();

        var map = Map.Instance;
        var hexes = map.GetComponentsInChildren<Hex>();
        Assert.Equal(81, hexes.Length);
        Assert.Same(hexes[40], map.CastleHex);
        Assert.IsType<CastleTile>(hexes[40].Tile);
        Assert.Equal(map.Castle.MaxHP, (int)map.Castle.currentHealth);
        var open = hexes.Where(h => h.AcceptsTiles).ToList();
        Assert.Equal(6, open.Count);
        Assert.All(open, h => Assert.Contains(h, hexes[40].neighbors));
        Assert.Equal(5, Play.HandTiles().Count);
        Assert.Equal(GameManager.Phase.Day, GameManager.Instance.CurrentPhase);
        Assert.Equal(5, (int)GameManager.Instance.TilesLeftToPlace);
    }
}
