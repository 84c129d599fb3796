/*
 * Plays whole day-and-night cycles through Play, which builds the scene, lays tiles the way the
 * hand does and runs engine frames until GameManager raises a phase. Each test starts from a
 * seeded scene and lays tiles next to the castle on hex 40 until the day's last tile starts the
 * night. It then checks portals, enemies, archers, castle health, music or mood at night, at
 * daybreak or at game over. State lives in singletons such as GameManager.Instance, Map.Instance
 * and Enemy.ActiveEnemies, so each test reads them only after the phase it waited for.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class NightTests
{
    static GameManager Game => GameManager.Instance;

    /// <summary>Lays five plains on the castle's neighbours; the last one brings the night.</summary>
    static List<PlainsTile> LayPlains(Scene scene) => new[] { 39, 41, 48, 49, 31 }.Select(i => Play.Install<PlainsTile>(scene, i)).ToList();

    [Fact]
    public void AfterTheDaysLastTileTheNightFallsWithPortalsAndEnemies()
    {
        var scene = Play.Start();
        LayPlains(scene);
        Play.Until(GameManager.Phase.Night);

        Assert.Empty(Play.HandTiles());
        Assert.NotEmpty(Game.CurrentPortals);
        // Every portal must sit on a flipped tile and not on the castle hex.
        Assert.All(Game.CurrentPortals, h => Assert.True(h.Tile.IsFlipped && !h.IsCastle));
        // The castle's position must lie within 0.1 of the NavMesh, so agents have a surface that
        // reaches it.
        Assert.True(NavMesh.SamplePosition(Map.Instance.CastleHex.transform.position, out _, 0.1f, NavMesh.AllAreas));
        Assert.NotEmpty(Enemy.ActiveEnemies);
        Assert.Equal(GameManager.Phase.Night, Game.CurrentPhase);
    }

    [Fact]
    public void BadSidesRunInPriorityOrderSoTheSpawnedEnemiesGetEveryBoost()
    {
        var scene = Play.Start();
        var hexes = Play.Hexes();
        Play.Install<PlainsTile>(scene, 39);
        Play.Install<AltarTile>(scene, 41);
        Play.Install<SawmillTile>(scene, 48);
        Play.Install<WindmillTile>(scene, 49);
        // A later cycle keeps the portals set here: the first night chooses its own.
        Play.SetProperty(Game, "CurrentCycle", 1);
        // The portals are given out of priority order; the assertion below expects them sorted 4,
        // 3, 2, 1 once night falls.
        Play.SetProperty(Game, "CurrentPortals", new List<Hex> { hexes[41], hexes[49], hexes[39], hexes[48] });
        Play.Install<PlainsTile>(scene, 31);
        Play.Until(GameManager.Phase.Night);

        Assert.Equal(new[] { 4, 3, 2, 1 }, Game.CurrentPortals.Select(h => h.Tile.Priority));
        Assert.Equal(2, Enemy.ActiveEnemies.Count);
        // Each of the two enemies must show all three raised stats at once, so every boosting side
        // ran before they were spawned.
        Assert.All(Enemy.ActiveEnemies, e =>
        {
            Assert.Equal(5f, e.Speed.ModifiedValue);
            Assert.Equal(4, e.MaxHealth.ModifiedValue);
            Assert.Equal(6, e.CastleDamage.ModifiedValue);
        });
    }

    [Fact]
    public void EnemiesWalkToTheCastleAndBombIt()
    {
        var scene = Play.Start();
        LayPlains(scene);
        Play.Until(GameManager.Phase.Night);
        // Counted as soon as night starts, since the list is empty again by day.
        int enemies = Enemy.ActiveEnemies.Count;
        var castle = Map.Instance.Castle;

        Play.Until(GameManager.Phase.Day);

        // Each counted enemy takes 5 off the maximum; with 3 enemies and a MaxHP of 20 the castle
        // would read 5.
        Assert.Equal(castle.MaxHP - 5 * enemies, (int)castle.currentHealth);
        Assert.Empty(Enemy.ActiveEnemies);
    }

    [Fact]
    public void EnemiesWithNoPathOrStuckDie()
    {
        var scene = Play.Start();
        var hexes = Play.Hexes();
        foreach (var i in new[] { 39, 41, 48, 49 }) Play.Install<PlainsTile>(scene, i);
        // Placed far past every hex, so it has no path to the castle.
        var pathless = Object.Instantiate(scene.Enemy, new Vector3(200, 0, 200), Quaternion.identity);
        var stuck = Object.Instantiate(scene.Enemy, hexes[39].transform.position, Quaternion.identity);
        // MinValue is lowered first so the zero base speed is not clamped back up, which leaves
        // this enemy standing on hex 39.
        stuck.Speed.MinValue = 0;
        stuck.Speed.BaseValue = 0;
        Play.Install<PlainsTile>(scene, 31);
        Play.Until(GameManager.Phase.Night);
        // The two enemies made here also join ActiveEnemies, so they are taken off to get the
        // spawned count.
        int spawned = Enemy.ActiveEnemies.Count - 2;

        Play.Wait(12);

        // Unity's overloaded == reports a destroyed object as null, so both must have been
        // destroyed within the twelve seconds.
        Assert.True(pathless == null);
        Assert.True(stuck == null);
        Assert.Equal(Map.Instance.Castle.MaxHP - 5 * spawned, (int)Map.Instance.Castle.currentHealth);
    }

    [Fact]
    public void TowerArchersWakeAtNightSpreadTheirShotsAndKill()
    {
        var scene = Play.Start();
        var tower = Play.Install<BasicTowerTile>(scene, 39);
        var village = Play.Install<VillageTile>(scene, 48);
        // Zero weight keeps the portal epicentre off these two hexes, as the weighted-epicentre
        // rule test shows for plains.
        tower.portalWeight.BaseValue = 0;
        village.portalWeight.BaseValue = 0;
        Play.Install<ChurchTile>(scene, 38);
        Play.Install<ChurchTile>(scene, 47);
        // This overload skips inactive children, so no archer is active during the day.
        Assert.Empty(tower.GetComponentsInChildren<Archer>());
        // The fifth tile of the day, after which night falls.
        Play.Install<ChurchTile>(scene, 29);
        Play.Until(GameManager.Phase.Night);
        Play.Wait(0.05f);

        var archers = tower.GetComponentsInChildren<Archer>();
        Assert.Equal(3, archers.Length);
        // currentTargets is a static field, read through the Archer type rather than an instance.
        var targets = Play.Field<Dictionary<Archer, Enemy>>(typeof(Archer), "currentTargets");
        // Three archers spread over exactly two distinct enemies.
        Assert.Equal(2, archers.Select(a => targets[a]).Distinct().Count());
        Play.Until(GameManager.Phase.Day);
        // Full health by day means every enemy was killed before reaching the castle.
        Assert.Equal(Map.Instance.Castle.MaxHP, (int)Map.Instance.Castle.currentHealth);
    }

    [Fact]
    public void ASwampSlowsTheEnemiesCrossingItAndSpeedsThemWhenFlipped()
    {
        var scene = Play.Start();
        var swamp = Play.Install<SwampTile>(scene, 39);
        // (70, 0, 0) serves as the off-swamp spot for the unaffected reading.
        var enemy = Object.Instantiate(scene.Enemy, new Vector3(70, 0, 0), Quaternion.identity);
        var agent = enemy.GetComponent<NavMeshAgent>();

        enemy.transform.position = swamp.transform.position;
        // Each 0.1 s wait lets the agent's speed update after the teleport: 2 on the swamp, 4 off
        // it, 6 on the flipped swamp.
        Play.Wait(0.1f);
        Assert.Equal(2f, agent.speed);
        enemy.transform.position = new Vector3(70, 0, 0);
        Play.Wait(0.1f);
        Assert.Equal(4f, agent.speed);
        swamp.Flip();
        enemy.transform.position = swamp.transform.position;
        Play.Wait(0.1f);
        Assert.Equal(6f, agent.speed);
    }

    [Fact]
    public void AtDaybreakTilesPayOutAndANewHandIsDealt()
    {
        var scene = Play.Start();
        Play.Install<FieldTile>(scene, 39);
        Play.Install<WindmillTile>(scene, 48);
        var forest = Play.Install<ForestTile>(scene, 41);
        Play.Install<SawmillTile>(scene, 49);
        Play.Install<AltarTile>(scene, 31);
        Play.Until(GameManager.Phase.Night);
        var castle = Map.Instance.Castle;
        while (Game.CurrentPhase != GameManager.Phase.Day) Engine.RunFrame();
        int health = castle.currentHealth;

        Play.Until(GameManager.Phase.Day);

        Assert.Equal(1, Game.CurrentCycle);
        Assert.All(Map.Instance.WithTiles, h => Assert.False(h.Tile.IsFlipped));
        // The expected gold is written as two parts, 2 + 1, from the tiles that pay out.
        Assert.Equal(2 + 1, GoldVault.Instance.Gold);
        Assert.Equal(health + 1, (int)castle.currentHealth);
        Assert.Equal(2, forest.PortalWeight);
        // The new hand holds eight tiles, four of them priced, with four left to place.
        Assert.Equal(8, Play.HandTiles().Count);
        Assert.Equal(4, Play.HandTiles().Count(t => t.CurrentPrice > 0));
        Assert.Equal(4, (int)Game.TilesLeftToPlace);
        // Each portal for the coming night must already show a gateway outline at full opacity.
        Assert.All(Game.CurrentPortals, h => Assert.Contains(1f, Play.Outline(h, gateway: true)));
        Assert.Equal(GameManager.Phase.Day, Game.CurrentPhase);
    }

    [Fact]
    public void AForestRaisesTheCastlesHealth()
    {
        var scene = Play.Start();
        var castle = Map.Instance.Castle;

        Play.Install<ForestTile>(scene, 39);

        // One forest takes both the maximum and the current health to 22.
        Assert.Equal(22, castle.MaxHP);
        Assert.Equal(22, (int)castle.currentHealth);
    }

    [Fact]
    public void TheCastleFallingFlipsEveryTileStopsTheEnemiesAndFadesTheMusic()
    {
        var scene = Play.Start();
        var hexes = Play.Hexes();
        foreach (var i in new[] { 39, 38, 37, 36 }) Play.Install<PlainsTile>(scene, i);
        // The walk-and-bomb test expects 5 damage per enemy, so one arrival brings health to 0.
        Map.Instance.Castle.currentHealth.Value = 5;
        // A speed-1 enemy on hex 36 is still walking when the castle falls, so its agent can be
        // checked for a stop.
        var slow = Object.Instantiate(scene.Enemy, hexes[36].transform.position, Quaternion.identity);
        slow.Speed.BaseValue = 1;
        Play.Install<PlainsTile>(scene, 41);

        Play.Until(GameManager.Phase.GameOver);
        Play.Wait(3);

        Assert.Equal(GameManager.Phase.GameOver, Game.CurrentPhase);
        Assert.All(Map.Instance.WithTilesNoCastle, h => Assert.True(h.Tile.IsFlipped));
        Assert.True(slow.GetComponent<NavMeshAgent>().isStopped);
        // The BGM sits under the game manager's parent; its volume must be within 0.01 of silence
        // after the 3 s wait.
        Assert.InRange(GameManager.Instance.transform.parent.GetComponentInChildren<BGM>().source.volume, 0, 0.01f);
    }

    [Fact]
    public void TheMoodEasesTowardNightByNightAndBackByDay()
    {
        var scene = Play.Start();
        var mood = GameManager.Instance.transform.parent.GetComponentInChildren<MoodController>();
        // Near 0 by day, near 1 once night has started, and back near 0 at the next day.
        Assert.InRange(mood.nightBlend, 0, 0.01f);

        LayPlains(scene);
        Play.Until(GameManager.Phase.Night);
        Assert.InRange(mood.nightBlend, 0.99f, 1);
        Play.Until(GameManager.Phase.Day);
        Assert.InRange(mood.nightBlend, 0, 0.01f);
    }
}
