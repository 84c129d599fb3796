/*
 * Keeps map outlines in step with the pointer. On every hovered-hex change and every installation,
 * it clears all outlines and draws one tile's highlight zone. While a hand tile is held, that
 * tile's zone is shown as if placed on the hovered hex, and only if the hex accepts tiles.
 * Otherwise, the hovered hex's own tile is used.
 */
using UnityEngine;

public class HighlightManager : MonoBehaviour
{
    public static HighlightManager Instance { get; private set; }
    private MouseInput Input => MouseInput.Instance;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Input.OnHoveredHexChanged += OnHoveredHexChanged;
        PlayerHand.Instance.OnTileInstalled += OnTileInstalled;
    }

    private void OnHoveredHexChanged(Hex previous, Hex current)
    {
        Map.Instance.DisableOutlines();
        if (Input.IsHandTileActive)
        {
            if (current != null && current.AcceptsTiles) EnableOutline(MouseFollower.Instance.TileInHand, current);
        }
        else
        {
            EnableOutline(current?.Tile);
        }
    }

    private void OnTileInstalled(Hex installed)
    {
        Map.Instance.DisableOutlines();
        EnableOutline(installed?.Tile);
    }

    private void EnableOutline(Tile tile, Hex overrideHex = null)
    {
        if (tile != null)
        {
            Map.Instance.EnableOutlines(tile.highlightColor, tile.GetHighlightZone(overrideHex));
        } 
    }
}
