/*
 * Runs the day-night cycle as a singleton. Start places the castle, opens build zones and deals
 * the first hand. Each installed tile lowers TilesLeftToPlace, and at zero the night transition
 * flips the portal tiles, rebuilds the navmesh and triggers their bad sides. When the last active
 * enemy is removed at night, the day transition advances the cycle, unflips the portals, triggers
 * every tile's good side, deals a new hand and picks the next portals. Each transition ends by
 * raising OnPhaseStart.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using MoreMountains.Tools;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }
    public const float TinyWait = 0.05f;

    public int CurrentCycle { get; private set; }
    public Phase CurrentPhase { get; private set; }
    /// <summary>
    /// With startingHand 5, cycle 0 gives ceil(0.5) = 1, cycle 3 gives ceil(1.7) = 2, and cycle 4
    /// gives ceil(2.1) = 3.
    /// </summary>
    public int CurrentPortalRange => Mathf.Max(1, Mathf.CeilToInt((startingHand + CurrentCycle * 4) * 0.1f));
    public IEnumerable<Hex> CurrentPortals { get; private set; }

    public Action<Phase> OnPhaseStart;
    public Action OnPortalsSelected;
    public Observable<int> TilesLeftToPlace;

    [SerializeField] private int startingHand = 5;
    [SerializeField] private List<Tile> tileDatabase = new List<Tile>();
    [SerializeField] private List<Enemy> enemyDatabase = new List<Enemy>();


    public enum Phase { Day, Night, GameOver };

    void Awake()
    {
        Application.targetFrameRate = 60;
        Instance = this;
        // ActiveEnemies is static, so each GameManager empties it on Awake, dropping any entries
        // already there.
        Enemy.ActiveEnemies.Clear();
    }

    IEnumerator Start()
    {
        PlayerHand.Instance.OnTileInstalled += OnTileInstalled;
        OnPhaseStart += p => Debug.Log($"Going to {p}");
        Enemy.OnEnemyRemoved += OnEnemyRemoved;
        yield return MMCoroutine.WaitFor(0.5f);
        Map.Instance.InstallCastle();
        yield return MMCoroutine.WaitFor(0.5f);
        yield return Map.Instance.EnableNewBuildZones();
        yield return MMCoroutine.WaitFor(0.5f);
        yield return AddRandomTilesToHand(startingHand, 0);
        TilesLeftToPlace.Value = startingHand;
        // The first day begins without raising OnPhaseStart.
        CurrentPhase = Phase.Day;
    }

    void OnDestroy()
    {
        Enemy.OnEnemyRemoved -= OnEnemyRemoved;
    }

    public IEnumerator AddRandomTilesToHand(int freeCount, int paidCount)
    {
        // Create bags to decide the random
        var Bag = new List<Tile>();
        for (int i = 0; i < tileDatabase.Count; i++)
        {
            // A tile with drawChance 3 is added three times, so it is three times as likely as a
            // tile with drawChance 1. Tiles below their minCycleForDraw are left out.
            if (CurrentCycle >= tileDatabase[i].minCycleForDraw)
            { // check the min cycle
                for (int j = 0; j < tileDatabase[i].drawChance; j++) // insert in the bag the right amount of times
                    Bag.Add(tileDatabase[i]);
            }
        }
        // Pick at random from the bag and add tiles to the hand
        for (int i = 0; i < freeCount; i++)
        {
            var tile = Bag[UnityEngine.Random.Range(0, Bag.Count)];
            // The third argument is the total number of tiles dealt in this call.
            PlayerHand.Instance.Add(tile, 0, freeCount + paidCount);
            yield return MMCoroutine.WaitFor(0.1f);
        }
        // Price weights go into the same bag, so a paid draw of a tile with drawChance 2 and price
        // 3 has five entries.
        for (int i = 0; i < tileDatabase.Count; i++)
        {
            if (CurrentCycle >= tileDatabase[i].minCycleForDraw)
            { // check the min cycle
                for (int j = 0; j < tileDatabase[i].price; j++) // insert in the bag the right amount of times
                    Bag.Add(tileDatabase[i]);
            }
        }
        // Pick at random from the bag and add tiles to the hand
        for (int i = 0; i < paidCount; i++)
        {
            var tile = Bag[UnityEngine.Random.Range(0, Bag.Count)];
            PlayerHand.Instance.Add(tile, tile.price, freeCount + paidCount);
            yield return MMCoroutine.WaitFor(0.1f);
        }
    }

    private void OnTileInstalled(Hex installed)
    {
        TilesLeftToPlace.Value--;
        if (TilesLeftToPlace == 0)
        {
            StartCoroutine(TransitionToNight());
        }
    }

    private IEnumerator TransitionToNight()
    {
        // The phase changes at once, but OnPhaseStart waits until the portals have spawned.
        CurrentPhase = Phase.Night;
        yield return PlayerHand.Instance.Clear();
        yield return MMCoroutine.WaitFor(0.5f);
        if (CurrentCycle == 0) // if first cycle there's no day so this is the time the player chooses where portal(s) are
        {
            ChooseNextPortalArea(notify: false);
        }
        Map.Instance.DisableOutlines(isGateWay: true);
        foreach (var hex in CurrentPortals)
        {
            if (!hex.Tile.IsFlipped) hex.Tile.Flip();
            yield return MMCoroutine.WaitFor(TinyWait);
        }
        yield return MMCoroutine.WaitFor(0.75f);
        // The navmesh is rebuilt after the portals flip, so the NavMesh.SamplePosition calls made
        // afterwards see the flipped tiles.
        Map.Instance.Navmesh.BuildNavMesh();
        // Higher-Priority portals trigger first. ToList fixes this order for later enumerations.
        CurrentPortals = CurrentPortals.OrderByDescending(m => m.Tile.Priority).ToList();
        foreach (var hex in CurrentPortals)
        {
            yield return hex.Tile.TriggerBadSide();
            yield return MMCoroutine.WaitFor(TinyWait);
        }
        yield return MMCoroutine.WaitFor(0.5f);
        // Makes sure there is at least one enemy, so the night can end through OnEnemyRemoved.
        if (Enemy.ActiveEnemies.Count == 0)
        {
            AddRandomEnemy();
        }
        OnPhaseStart?.Invoke(CurrentPhase);
    }

    private void AddRandomEnemy()
    {
        // Snaps a random point on a random portal onto the navmesh within 4 units. If no point is
        // found, nothing spawns.
        if (NavMesh.SamplePosition(CurrentPortals.Random().RandomPointOnHex(), out var hit, 4f, NavMesh.AllAreas))
        {
            Instantiate(enemyDatabase.Random(), hit.position, Quaternion.identity);
        }
        else
        {
            Debug.LogError("Couldn't place hellspawn on board");
        }
    }

    private void OnEnemyRemoved(Enemy enemy)
    {
        // Only the removal that empties the list at night starts the day. Day is set before the
        // first yield, so later removals do nothing.
        if (0 >= Enemy.ActiveEnemies.Count && CurrentPhase == Phase.Night) StartCoroutine(TransitionToDay());
    }

    private IEnumerator TransitionToDay()
    {
        CurrentCycle++;
        CurrentPhase = Phase.Day;
        yield return MMCoroutine.WaitFor(0.5f);
        foreach (var hex in CurrentPortals)
        {
            if (hex.Tile.IsFlipped) hex.Tile.Flip();
            yield return MMCoroutine.WaitFor(TinyWait);
        }
        yield return MMCoroutine.WaitFor(0.75f);
        foreach (var hex in Map.Instance.WithTiles)
        {
            yield return hex.Tile.TriggerGoodSide();
            yield return MMCoroutine.WaitFor(TinyWait);
        }
        yield return MMCoroutine.WaitFor(0.25f);
        // Four free and four paid tiles are dealt, but placing four ends the day.
        yield return AddRandomTilesToHand(4, 4);
        TilesLeftToPlace.Value = 4;
        yield return MMCoroutine.WaitFor(0.5f);
        ChooseNextPortalArea(notify: true);
        yield return MMCoroutine.WaitFor(1f);
        OnPhaseStart?.Invoke(CurrentPhase);
    }

    private void ChooseNextPortalArea(bool notify = true)
    {
        var candidates = Map.Instance.WithTilesNoCastle;
        var weighted = new List<Hex>();
        for (int i = 0; i < candidates.Count(); i++)
        {
            var candidate = candidates.ElementAt(i);
            // Each non-castle tile goes in PortalWeight times, so a tile with weight 0 can never
            // be the epicenter.
            for (int j = 0; j < candidate.Tile.PortalWeight; j++)
                weighted.Add(candidate);
        }
        var epicenter = weighted.Random();
        Debug.Log($"[Cycle {CurrentCycle}] New Epicenter is {epicenter.Tile.name}, range is {CurrentPortalRange}", epicenter.Tile);
        CurrentPortals = Map.Instance.GetPortalTiles(epicenter, CurrentPortalRange);
        if (notify)
        {
            OnPortalsSelected?.Invoke();
            // Old gateway outlines are cleared before the new portals are outlined in white.
            Map.Instance.DisableOutlines(isGateWay: true);
            Map.Instance.EnableOutlines(Color.white, CurrentPortals.ToList(), isGateway: true);
        }
    }

    public void GameOver()
    {
        Debug.Log($"Game Over");
        StartCoroutine(TransitionToGameOver());
    }

    private IEnumerator TransitionToGameOver()
    {
        CurrentPhase = Phase.GameOver;
        yield return MMCoroutine.WaitFor(0.5f);
        foreach (var hex in Map.Instance.WithTilesNoCastle)
        {
            // Every non-castle tile ends up flipped. The castle is left as it is.
            if (!hex.Tile.IsFlipped) hex.Tile.Flip();
            yield return MMCoroutine.WaitFor(TinyWait);
        }
        yield return MMCoroutine.WaitFor(2f);
        OnPhaseStart?.Invoke(CurrentPhase);
    }
}
