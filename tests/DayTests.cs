/*
 * xUnit facts that play the hand-and-board part of a round: each sets up a scene, moves a
 * simulated pointer, sends button and key events and lets frames pass with Play.Wait. Afterwards
 * they check the state the game components expose: the tile MouseFollower holds, the tiles in
 * PlayerHand's slots, the gold in GoldVault, TilesLeftToPlace, which zones accept tiles, zone
 * outline opacities and where the camera rig sits. Positions are compared within a tolerance,
 * since tiles and the rig move over several frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DayTests
{
    /// <summary>
    /// Height of a slot's follower above the follower of slot 4, which is not hovered where this is
    /// used; hovering slot 0 should give a lift of about 2.
    /// </summary>
    static float Lift(int slot) => Play.Followers()[slot].Position.y - Play.Followers()[4].Position.y;

    [Fact]
    public void HoveringAHandTileLiftsItAndAClickMakesItFollowThePointer()
    {
        Play.Start();
        var tile = Play.HandTiles()[0];

        Play.PointAtSlot(0);
        Play.Wait(0.5f);
        Assert.InRange(Lift(0), 1.9f, 2.1f);

        Play.Event("down");
        Assert.True(MouseInput.Instance.IsHandTileActive);
        Assert.Same(tile, MouseFollower.Instance.TileInHand);
        Assert.Equal(4, Play.HandTiles().Count);
        var ground = new Vector3(10, 0, 10);
        Play.Point(ground);
        Play.Wait(1);
        // The held tile settles one unit above the pointed ground point, here near (10, 1, 10),
        // within a second.
        Assert.InRange(Vector3.Distance(tile.transform.position, ground + Vector3.up), 0, 0.2f);
    }

    [Fact]
    public void ATileDearerThanTheGoldHeldStaysInItsSlot()
    {
        var scene = Play.Start();
        PlayerHand.Instance.Add(scene.Tiles.OfType<BasicTowerTile>().First(), 3);
        var tile = Play.HandTiles()[5];
        int tooExpensive = 0;
        // Counts completions of the tile's too-expensive feedback, so the check below proves that
        // one click on an unaffordable tile plays it exactly once.
        Play.Field<MoreMountains.Feedbacks.MMFeedbacks>(tile, "OnTooExpensiveFeedback").Events.OnCompleteAction += () => tooExpensive++;

        Play.PointAtSlot(5);
        Play.Event("down");
        Play.Event("up");

        Assert.Equal(1, tooExpensive);
        Assert.False(MouseInput.Instance.IsHandTileActive);
        Assert.Same(tile, Play.HandTiles()[5]);
    }

    [Fact]
    public void ATileReleasedOnAZoneIsInstalledAndPaidFor()
    {
        var scene = Play.Start();
        PlayerHand.Instance.Add(scene.Tiles.OfType<BasicTowerTile>().First(), 3);
        GoldVault.Instance.AddGold(5);
        var tile = Play.HandTiles()[5];
        var zone = Play.Hexes()[39];

        Play.PointAtSlot(5);
        Play.Event("down");
        Play.Point(zone.transform.position);
        Play.Event("up");
        Play.Wait(1);

        Assert.Same(tile, zone.Tile);
        Assert.Same(Map.Instance.TileRoot, tile.transform.parent);
        Assert.Equal(2, GoldVault.Instance.Gold);
        // Placing one tile brings TilesLeftToPlace from 5, the value still seen when a tile flies
        // back, down to 4.
        Assert.Equal(4, (int)GameManager.Instance.TilesLeftToPlace);
        Assert.False(zone.AcceptsTiles);
        Assert.True(Play.Hexes()[38].AcceptsTiles);
        Assert.Equal(8, Play.Hexes().Count(h => h.AcceptsTiles));
    }

    [Fact]
    public void ATileReleasedOffTheZonesFliesBackToItsSlot()
    {
        Play.Start();
        var tile = Play.HandTiles()[2];

        Play.PointAtSlot(2);
        Play.Event("down");
        Play.Point(Play.Hexes()[0].transform.position);
        Play.Event("up");
        Play.Wait(1);

        Assert.Null(Play.Hexes()[0].Tile);
        Assert.Same(tile, Play.HandTiles()[2]);
        Assert.Equal(5, (int)GameManager.Instance.TilesLeftToPlace);
        var slot = PlayerHand.Instance.GetComponentInChildren<HandSlots>()[2].position;
        Assert.InRange(Vector3.Distance(tile.transform.position, slot), 0, 0.1f);
    }

    [Fact]
    public void SlotsReservedBeyondTheHandOrTheRowLeaveTheHandWorking()
    {
        var scene = Scene.Build(1);
        while (Play.HandTiles().Count == 0) Engine.RunFrame();
        // Debug.LogError prints "Error: " plus the message to standard output, so capturing
        // Console.Out shows whether clicking an empty slot logged an error; finally restores the
        // real output even if an event throws.
        var stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            // The dealing has laid out five slots; a click on the last, still empty, takes nothing.
            Play.PointAtSlot(4);
            Play.Event("down");
            Play.Event("up");
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.DoesNotContain("Error", log.ToString());
        Assert.False(MouseInput.Instance.IsHandTileActive);

        Play.Wait(1);
        PlayerHand.Instance.Add(scene.Tiles.First(), 0, 9);
        Play.Wait(1);
        var slots = PlayerHand.Instance.GetComponentInChildren<HandSlots>();
        Assert.Equal(8, slots.ActiveSlots);
        // After more tiles are added the slots widen to eight, and the sixth tile still settles on
        // its own slot within a second.
        Assert.InRange(Vector3.Distance(Play.HandTiles()[5].transform.position, slots[5].position), 0, 0.1f);
    }

    [Fact]
    public void HoveringAPlacedTileOutlinesItsZoneAndAHeldTilePreviewsItsZone()
    {
        var scene = Play.Start();
        var hexes = Play.Hexes();
        Play.Install<PlainsTile>(scene, 39);

        Play.Point(hexes[0].transform.position);
        Play.Point(hexes[39].transform.position);
        Play.Wait(0.3f);
        Assert.All(Play.Outline(hexes[39]), opacity => Assert.Equal(1, opacity));
        Assert.All(Play.Outline(hexes[40]), opacity => Assert.Equal(0, opacity));

        // An altar held over zone 41 would raise the weight of the castle beside it.
        PlayerHand.Instance.Add(scene.Tiles.OfType<AltarTile>().First(), 0);
        Play.PointAtSlot(5);
        Play.Event("down");
        Play.Point(hexes[41].transform.position);
        Play.Wait(0.3f);
        Assert.Contains(1f, Play.Outline(hexes[40]));
        Assert.All(Play.Outline(hexes[39]), opacity => Assert.Equal(0, opacity));
    }

    [Fact]
    public void KeysPanTheCameraWithinItsBoundsAndEscapeQuits()
    {
        Play.Start();
        var rig = Camera.main.transform.parent;

        Play.Event("key D 1");
        Assert.InRange(rig.position.x, 54.5f, 54.8f);
        Play.Event("key LeftArrow 0.5");
        Assert.InRange(rig.position.x, 44.5f, 44.8f);
        Play.Event("key W 5");
        Play.Event("key S 0.5");
        Assert.InRange(rig.position.z, 49.9f, 50.1f);
        Play.Event("key A 10");
        Play.Event("key UpArrow 10");
        // Ten-second holds of A and UpArrow end at (0, 0, 60), so the bounds hold the rig at that
        // corner however long a key stays down.
        Play.Near(new Vector3(0, 0, 60), rig.position);

        Play.Event("key Escape");
        // Application.Quit only sets Engine.QuitRequested, so this flag shows that Escape asked to
        // quit.
        Assert.True(Engine.QuitRequested);
    }
}
