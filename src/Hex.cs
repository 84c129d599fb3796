/*
 * Represents one map cell: its cube coordinate, six neighbour links, the installed tile and
 * whether it currently accepts a tile. Neighbour links are written in both directions. A hex can
 * be offered for placement once it is empty and touches a tiled neighbour. Outlines are drawn per
 * edge: for a selected group of hexes, only edges that face an existing hex outside the group fade
 * in. Normal and gateway outlines each have their own fade coroutine.
 */
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Hex : MonoBehaviour
{
    public HexCoordinates coordinates { get; private set; }
    public bool AcceptsTiles { get; private set; }
    public bool IsCastle { get; private set; }

    [SerializeField] public Transform outlineRoot, outlineGateways;
    [SerializeField] public MMFeedbacks OnReadyForTileFeedback;
    [SerializeField] public MMFeedbacks OnMouseHoverStart, OnMouseHoverStop;
    [SerializeField] public Hex[] neighbors;
    public Tile Tile { get; private set; }
    /// <summary>
    /// Replaced in Start. Renderer i must sit on the edge toward neighbors[i], because fades index
    /// both arrays the same way and expect at least six renderers.
    /// </summary>
    MeshRenderer[] outlines_normal = new MeshRenderer[6];
    MeshRenderer[] outlines_gateway = new MeshRenderer[6];
    Coroutine fadeRoutine_normal, fadeRoutine_gateway;
    int opacityProp = Shader.PropertyToID("_Opacity");

    private void Start()
    {
        outlines_normal = outlineRoot.GetComponentsInChildren<MeshRenderer>(true);
        outlines_gateway = outlineGateways.GetComponentsInChildren<MeshRenderer>(true);
    }

    public void Initialize(int x, int z)
    {
        coordinates = HexCoordinates.FromOffsetCoordinates(x, z);
    }

    public Hex GetNeighbor(HexDirection direction)
    {
        return neighbors[(int)direction];
    }

    public void SetNeighbor(HexDirection direction, Hex cell)
    {
        neighbors[(int)direction] = cell;
        // Also writes the back link on cell, so cell must not be null.
        cell.neighbors[(int)direction.Opposite()] = this;
    }

    public void InstallTile(Tile tile, bool isCastle = false)
    {
        Tile = tile;
        AcceptsTiles = false;
        IsCastle = isCastle;
        tile.transform.SetParent(Map.Instance.TileRoot);
        tile.transform.SetPositionAndRotation(transform.position, transform.rotation);
        tile.OnInstall(this);
    }

    public bool CheckIfReadyForTile()
    {
        // An occupied hex, or one already marked ready, is not reported again, so callers that
        // check first play the ready feedback at most once.
        if (Tile != null || AcceptsTiles) return false;
        for (int i = 0; i < neighbors.Length; i++)
        {
            if (neighbors[i]?.Tile != null) return true;
        }
        return false;
    }

    public void SetReadyForTile()
    {
        AcceptsTiles = true;
        OnReadyForTileFeedback?.PlayFeedbacks();
    }

    public Vector3 RandomPointOnHex()
    {
        // A random horizontal direction scaled by up to innerRadius keeps the point inside the
        // hex's inscribed circle; it is then moved to world space.
        Vector3 point = Random.onUnitSphere.MMSetY(0).normalized;
        point *= Random.Range(0, HexMetrics.innerRadius);
        point = transform.TransformPoint(point);
        return point;
    }

    /// <summary>
    /// Counts neighbours holding a tile of type T, split by the tile's IsFlipped flag; missing or
    /// empty neighbours are skipped.
    /// </summary>
    public (int normal, int flipped) AdjacentCount<T>() where T : Tile
    {
        int norm = 0;
        int flip = 0;
        for (int i = 0; i < neighbors.Length; i++)
        {
            if (neighbors[i] == null || neighbors[i].Tile == null || !(neighbors[i].Tile is T))
                continue;

            if (neighbors[i].Tile.IsFlipped)
                flip++;
            else
                norm++;
        }
        return (norm, flip);
    }

    public void GatherAdjacent<T>(List<Hex> list) where T : Tile
    {
        for (int i = 0; i < neighbors.Length; i++)
        {
            // Skips neighbours already in list, so repeated calls over several hexes build a list
            // without duplicates.
            if (neighbors[i] == null || neighbors[i].Tile == null || !(neighbors[i].Tile is T) || list.Contains(neighbors[i]))
                continue;
            list.Add(neighbors[i]);
        }
    }

    public void EnableOutline(IEnumerable<Hex> selection, bool isGateway = false)
    {
        if (!selection.Contains(this))
        {
            return;
        }
        bool requiresChange = false;
        var list = new List<int>(6);
        for (int i = 0; i < neighbors.Length; i++)
        {
            // Edge i gets opacity 1 only when neighbour i exists and lies outside the selection;
            // edges on the map border stay 0. For example, two selected hexes side by side each
            // keep 0 on their shared edge and 1 on their other existing edges.
            if (neighbors[i] == null || selection.Contains(neighbors[i]))
            {
                list.Add(0);
                continue;
            }
            requiresChange = true;
            list.Add(1);
        }
        // If every edge maps to 0, no fade starts and whatever outline is showing stays as it is.
        if (requiresChange)
        {
            if (isGateway)
            {
                // Stopping the previous fade of the same kind keeps two coroutines from writing
                // the same renderers; normal and gateway fades run independently.
                if (fadeRoutine_gateway != null) StopCoroutine(fadeRoutine_gateway);
                fadeRoutine_gateway = StartCoroutine(FadeOutline(list, isGateway));
            }
            else
            {
                if (fadeRoutine_normal != null) StopCoroutine(fadeRoutine_normal);
                fadeRoutine_normal = StartCoroutine(FadeOutline(list, isGateway));
            }
        }
    }

    public void DisableOutline(bool isGateway = false)
    {
        var list = new List<int>(6);
        for (int i = 0; i < 6; i++)
        {
            list.Add(0);
        }
        if (isGateway)
        {
            if (fadeRoutine_gateway != null) StopCoroutine(fadeRoutine_gateway);
            fadeRoutine_gateway = StartCoroutine(FadeOutline(list, isGateway));
        }
        else
        {
            if (fadeRoutine_normal != null) StopCoroutine(fadeRoutine_normal);
            fadeRoutine_normal = StartCoroutine(FadeOutline(list, isGateway));
        }
    }

    void ApplyValueToBlocks(List<MaterialPropertyBlock> blocks, List<float> startValues, List<int> destinations, float progress, ref OutlineHolder targets)
    {
        for (int i = 0; i < 6; i++)
        {
            // Destinations are 0 or 1, so each edge moves from its start opacity to fully off or
            // fully on.
            float value = Mathf.Lerp(startValues[i], destinations[i], progress);
            blocks[i].SetFloat(opacityProp, value);
            targets.targets[i].SetPropertyBlock(blocks[i]);
        }
    }

    IEnumerator FadeOutline(List<int> destinations, bool isGateway)
    {
        OutlineHolder holder;
        holder.hex = this;
        holder.targets = isGateway ? outlines_gateway : outlines_normal;

        float startTime = Time.time;
        float endTime = Time.time + .1f;
        float progress = 0f;
        List<float> startValues = new List<float>(6);
        List<MaterialPropertyBlock> blocks = new List<MaterialPropertyBlock>(6);

        for (int i = 0; i < 6; i++)
        {
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            // Each fade starts from the renderer's current opacity, or 0 when it has no property
            // block, so an interrupted fade carries on without a jump.
            if (holder.targets[i].HasPropertyBlock())
            {
                holder.targets[i].GetPropertyBlock(block);
                startValues.Add(block.GetFloat(opacityProp));
            }
            else
            {
                startValues.Add(0);
            }
            blocks.Add(block);
        }

        while (1 > progress)
        {
            progress = Mathf.Clamp01(Mathf.InverseLerp(startTime, endTime, Time.time));
            ApplyValueToBlocks(blocks, startValues, destinations, progress, ref holder);
            yield return null;
        }
        ApplyValueToBlocks(blocks, startValues, destinations, 1f, ref holder);
    }

    struct OutlineHolder
    {
        public Hex hex;
        public MeshRenderer[] targets;
    }

}
