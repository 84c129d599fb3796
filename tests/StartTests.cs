/*
 * Checks the freshly built board: 81 hex cells, the castle on hex 40, the open cells around it,
 * the neighbour links, the cell positions and the cube coordinates. Tests that only look at the
 * grid call Scene.Build alone, without Play.Start's three-second wait.
 */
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
        var hexes = Play.Hexes();
        Assert.Equal(81, hexes.Length);
        Assert.Same(hexes[40], map.CastleHex);
        Assert.IsType<CastleTile>(hexes[40].Tile);
        Assert.Equal(map.Castle.MaxHP, (int)map.Castle.currentHealth);
        // Only the six cells next to the castle accept tiles at the start.
        var open = hexes.Where(h => h.AcceptsTiles).ToList();
        Assert.Equal(6, open.Count);
        Assert.All(open, h => Assert.Contains(h, hexes[40].neighbors));
        Assert.Equal(5, Play.HandTiles().Count);
        Assert.Equal(GameManager.Phase.Day, GameManager.Instance.CurrentPhase);
        Assert.Equal(5, (int)GameManager.Instance.TilesLeftToPlace);
    }

    [Fact]
    public void NeighboursLinkBothWaysAndNeverAcrossTheBoardsEdges()
    {
        Scene.Build(1);
        var hexes = Play.Hexes();

        for (int i = 0; i < hexes.Length; i++)
        {
            for (int d = 0; d < 6; d++)
            {
                var neighbor = hexes[i].GetNeighbor((HexDirection)d);
                if (neighbor == null) continue;
                // Following a link and then its opposite direction must come back to the same
                // cell.
                Assert.Same(hexes[i], neighbor.GetNeighbor(((HexDirection)d).Opposite()));
                // Linked cells are one cell apart, so no link wraps to the far side of the board.
                Assert.InRange(Vector3.Distance(hexes[i].transform.position, neighbor.transform.position), 8.6f, 8.7f);
            }
        }
        // Even row 4: the west end has no W, SW or NW; odd row 5: the east end has no E, NE or SE.
        Assert.Equal(new[] { HexDirection.SW, HexDirection.W, HexDirection.NW },
            Enumerable.Range(0, 6).Where(d => hexes[36].neighbors[d] == null).Select(d => (HexDirection)d));
        Assert.Equal(new[] { HexDirection.NE, HexDirection.E, HexDirection.SE },
            Enumerable.Range(0, 6).Where(d => hexes[53].neighbors[d] == null).Select(d => (HexDirection)d));
        // hexes[9] starts the second row, so rows hold nine cells and hex 40 is row 4, column 4,
        // with 49 to its NE and 31 to its SE.
        Assert.Same(hexes[49], hexes[40].GetNeighbor(HexDirection.NE));
        Assert.Same(hexes[31], hexes[40].GetNeighbor(HexDirection.SE));
    }

    [Fact]
    public void CellsSitInOffsetRowsWithCubeCoordinates()
    {
        Scene.Build(1);
        var hexes = Play.Hexes();

        // Rows are 7.5 apart on z and odd rows shift 4.33 on x, half the 8.66 cell spacing; hex 40
        // sits at 4 × 8.66 and 4 × 7.5.
        Play.Near(new Vector3(0, 0, 0), hexes[0].transform.position);
        Play.Near(new Vector3(4.33f, 0, 7.5f), hexes[9].transform.position);
        Play.Near(new Vector3(34.64f, 0, 30f), hexes[40].transform.position);
        // Column 3, row 5 gives x = 3 - 5 / 2 = 1, z = 5 and y = -x - z = -6; hex 40 likewise
        // gives (2, -6, 4).
        Assert.Equal("(1, -6, 5)", HexCoordinates.FromOffsetCoordinates(3, 5).ToString());
        Assert.Equal("(2, -6, 4)", hexes[40].coordinates.ToString());
    }
}
