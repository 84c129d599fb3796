/*
 * Builds and owns the hex grid. On Awake it registers as the shared instance and creates width
 * times height empty cells row by row, linking each one to neighbours already made. The flat hexes
 * array stores cell (x, z) at index x + z * width. Other code then installs the castle at the
 * centre, reveals build zones, picks random tiled hexes, grows random patches for portals and
 * toggles outlines, all by filtering that array.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.AI.Navigation;
using UnityEngine;



public class Map : MonoBehaviour
{
    [SerializeField]
    int width, height;

    [SerializeField]
    Hex emptyTilePrefab;

    Hex[] hexes;

    [SerializeField]
    Tile castleTile;

    NavMeshSurface _surface;

    public static Map Instance { get; private set; }
    /// <summary>
    /// Child 0 holds the cells and child 1 the tiles, so the map's children must keep that order.
    /// </summary>
    public Transform TileRoot => transform.GetChild(1);
    /// <summary>
    /// Cached after the first lookup; Unity's null check on a destroyed component also triggers a
    /// fresh lookup.
    /// </summary>
    public NavMeshSurface Navmesh => _surface ? _surface : (_surface = TileRoot.GetComponent<NavMeshSurface>());
    public Hex CastleHex { get; private set; }
    public CastleTile Castle => CastleHex.Tile as CastleTile;

    public IEnumerable<Hex> WithTiles => hexes.Where(m => m.Tile != null);
    public IEnumerable<Hex> WithTilesOrAccepts => hexes.Where(m => m.Tile != null || m.AcceptsTiles);
    public IEnumerable<Hex> WithTilesNoCastle => hexes.Where(m => m.Tile != null && !m.IsCastle);

    private void Awake()
    {
        Instance = this;

        InitializeMap();
    }

    void ClearMap()
    {
        // Counts the starting children and always destroys the current first one; DestroyImmediate
        // removes it at once, so GetChild(0) then finds the next.
        for (int i = transform.childCount; i > 0; i--)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    void InitializeMap()
    {
        hexes = new Hex[height * width];
        for (int z = 0, i = 0; z < height; z++)
        {
            for (int x = 0; x < width; x++)
            {
                CreateCell(x, z, i++);
            }
        }
    }

    void CreateCell(int x, int z, int i)
    {
        Vector3 position;
        // Each row shifts half a cell and the integer z / 2 pulls every second row back, so only
        // odd rows sit offset: x = 0, z = 1 gives 0.5 * 8.66 ≈ 4.33, while z = 2 gives 0.
        position.x = (x + z * 0.5f - z / 2) * 8.66025403784f;
        position.y = 0f;
        position.z = z * 7.5f;

        Hex cell = hexes[i] = Instantiate(emptyTilePrefab);
        cell.transform.SetParent(transform.GetChild(0), false);
        cell.transform.localPosition = position;
        cell.Initialize(x, z);

        // Only links toward cells made earlier (west and the row below) can be set, since later
        // cells do not exist yet.
        cell.neighbors = new Hex[6];

        if (x > 0)
            cell.SetNeighbor(HexDirection.W, hexes[i - 1]);

        if (z > 0)
        {
            // Even rows are unshifted, so cell i - width lies south-east and the one before it
            // south-west; in odd rows i - width lies south-west and i - width + 1 south-east. The
            // x checks keep diagonals inside the row.
            if ((z & 1) == 0)
            {
                cell.SetNeighbor(HexDirection.SE, hexes[i - width]);
                if (x > 0)
                {
                    cell.SetNeighbor(HexDirection.SW, hexes[i - width - 1]);
                }
            }
            else
            {
                cell.SetNeighbor(HexDirection.SW, hexes[i - width]);
                if (x < width - 1)
                {
                    cell.SetNeighbor(HexDirection.SE, hexes[i - width + 1]);
                }
            }
        }
    }

    public void InstallCastle()
    {
        // Integer division centres the castle: on a 9 by 7 map it lands at x = 4, z = 3, index 4 +
        // 9 * 3 = 31.
        int x = width / 2;
        int z = height / 2;

        int index = x + width * z;
        Tile t = Instantiate(castleTile);

        hexes[index].InstallTile(t, true);
        CastleHex = hexes[index];
    }

    public void TriggerNewBuildZones()
    {
        StartCoroutine(EnableNewBuildZones());
    }

    public IEnumerator EnableNewBuildZones()
    {
        var wait = new WaitForSeconds(0.025f);

        // The query is lazy, so each hex is checked only when the loop reaches it, after earlier
        // hexes were set ready and after the 0.025-second pauses.
        var ready = hexes.Where(m => m.CheckIfReadyForTile());
        foreach (Hex h in ready)
        {
            h.SetReadyForTile();

            yield return wait;
        }
    }

    public Hex RandomHex(bool includeCastle = false)
    {
        var source = includeCastle ? WithTiles : WithTilesNoCastle;
        // Enumerates the filter twice and needs at least one matching hex, since ElementAt(0)
        // fails on an empty sequence.
        return source.ElementAt(Random.Range(0, source.Count()));
    }

    public IEnumerable<Hex> GetPortalTiles(Hex center, int range)
    {
        // This local list shadows the hexes field, so the search only walks outward from center.
        List<Hex> hexes = new List<Hex>();
        hexes.Add(center);

        int loops = 0;
        // Each pass starts at a random member and scans each member's neighbours from a random
        // offset, adding tiled, non-castle hexes not yet taken. It returns once the count reaches
        // range. After 30 passes it returns fewer, and with range 1 or less only center.
        while (range > hexes.Count && 30 > loops)
        {
            loops++;

            var start = Random.Range(0, hexes.Count);
            for (int a = 0; a < hexes.Count; a++)
            {
                var current = hexes[(a + start) % hexes.Count];
                var n = Random.Range(0, current.neighbors.Length);
                for (int c = 0; c < current.neighbors.Length; c++)
                {
                    Hex neighbor = current.neighbors[(c + n) % current.neighbors.Length];
                    bool isValid = 
                        neighbor != null && 
                        neighbor.Tile != null && 
                        !hexes.Contains(neighbor) &&
                        !neighbor.IsCastle;
                    
                    if (isValid)
                    {
                        hexes.Add(neighbor);

                        if (hexes.Count == range)
                            return hexes;
                    }
                }
            }
        }

        return hexes;
    }

    public void EnableOutlines(Color color, List<Hex> selection, bool isGateway = false)
    {
        // Gateway outlines leave the global OutlineColor unchanged, so color only matters for
        // other selections.
        if (!isGateway) Shader.SetGlobalColor("OutlineColor", color);
        selection.ForEach(
            m => m.EnableOutline(selection, isGateway)
            );
    }
    public void DisableOutlines(bool isGateWay = false)
    {
        // Clears every hex that has or accepts a tile, not only the last selection.
        foreach (Hex h in this.WithTilesOrAccepts)
        {
            h.DisableOutline(isGateWay);
        }
    }
}
