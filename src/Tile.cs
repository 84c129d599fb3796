/*
 * Base for placeable tiles. It holds inspector data for drawing, pricing and describing a tile, a
 * flipped flag that Flip toggles, and the hex the tile sits on once installed. Subclasses override
 * the two trigger coroutines, which here only play feedback, and the highlight zone, whose default
 * is just the tile's own hex. EnablePriceRequirement shows CurrentPrice, and OnInstall later
 * deducts that price from the gold vault when it is positive.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Tile : MonoBehaviour
{
    [SerializeField] public IntStat portalWeight;

    [SerializeField] protected int effectPriority;

    [SerializeField] public int drawChance;
    [SerializeField] public int minCycleForDraw;

    [SerializeField] public int price;
    [SerializeField] public Sprite tileSprite;
    [SerializeField] public Color highlightColor = Color.white;

    [SerializeField] public string tileName = "A Name";
    [SerializeField, TextArea] public string tileDescriptionGood = "A Good Description";
    [SerializeField, TextArea] public string tileDescriptionBad = "A Bad Description";


    [SerializeField] protected MMFeedbacks OnInstallFeedback;
    [SerializeField] protected MMFeedbacks OnFlipFeedback;
    [SerializeField] protected MMFeedbacks OnFlipToGoodFeedack;
    [SerializeField] protected MMFeedbacks OnFlipToBadFeedack;
    [SerializeField] protected MMFeedbacks OnTriggerBadFeedback;
    [SerializeField] protected MMFeedbacks OnTriggerGoodFeedback;
    [SerializeField] protected MMFeedbacks OnSetPriceRequirement;
    [SerializeField] protected MMFeedbacks OnTriggerBuyFeedback;
    [SerializeField] protected MMFeedbacks OnTooExpensiveFeedback;


    

    [SerializeField] public int CurrentPrice;
    TextMeshProUGUI _priceText;

    public bool IsFlipped { get; private set; }
    public Hex ParentHex { get; private set; }
    public virtual int Priority => effectPriority;
    /// <summary>
    /// Reports the modified value, so modifiers added by altars and churches count here.
    /// </summary>
    public virtual float PortalWeight => portalWeight.ModifiedValue;
    /// <summary>
    /// Finds the first text under the tile, inactive ones included, and caches it.
    /// </summary>
    TextMeshProUGUI PriceText => _priceText ? _priceText : (_priceText = GetComponentInChildren<TextMeshProUGUI>(true));


    public void Flip()
    {
        OnFlipFeedback?.PlayFeedbacks();
        // After toggling, true means the tile now shows its bad side, so the bad feedback plays.
        IsFlipped = !IsFlipped;

        if(IsFlipped)
        {
            OnFlipToBadFeedack?.PlayFeedbacks();
        }
        else
        {
            OnFlipToGoodFeedack?.PlayFeedbacks();
        }
    }

    public virtual void OnInstall(Hex destinationHex)
    {
        // ParentHex is set here, so overrides call base first before relying on it.
        ParentHex = destinationHex;
        OnInstallFeedback?.PlayFeedbacks();

        // Only a positive price plays the buy feedback and removes gold; zero or less installs for
        // free.
        if (CurrentPrice > 0)
        {
            ClearPriceRequirement();
        }
    }

    public virtual IEnumerator TriggerGoodSide()
    {
        OnTriggerGoodFeedback?.PlayFeedbacks();
        yield return null;
    }

    public virtual IEnumerator TriggerBadSide()
    {
        OnTriggerBadFeedback?.PlayFeedbacks();
        yield return null;
    }

    public virtual List<Hex> GetHighlightZone(Hex hexOverride)
    {
        List<Hex> zone = new List<Hex>();
        // With an override hex the default zone is empty; otherwise it holds the tile's own hex,
        // or nothing before install.
        if(hexOverride == null && ParentHex != null)
        {
            zone.Add(ParentHex);
        }

        return zone;
    }

    /// <summary>
    /// Capacity 7 fits a hex plus its six neighbours. With an override, only hexes gathered around
    /// it are returned and the override itself is left out. Otherwise ParentHex comes first and
    /// must already be set.
    /// </summary>
    protected virtual List<Hex> GetManyHighlightZone<T>(Hex hexOverride) where T : Tile
    {
        List<Hex> zone = new List<Hex>(7);
        if (hexOverride != null)
        {
            hexOverride.GatherAdjacent<T>(zone);
        }
        else
        {
            zone.Add(ParentHex);
            ParentHex.GatherAdjacent<T>(zone);
        }

        return zone;
    }

    public virtual void EnablePriceRequirement()
    {
        string priceText = CurrentPrice.ToString();
        PriceText.text = priceText;
        // Width is 13 units per character at a height of 30, so a price of 150 gives a 39 by 30
        // box.
        PriceText.rectTransform.sizeDelta = new Vector2(13 * priceText.Length, 30);

        OnSetPriceRequirement?.PlayFeedbacks();
    }

	public virtual void TriggerTooExpensive()
    {
        OnTooExpensiveFeedback?.PlayFeedbacks();
    }

    protected virtual void ClearPriceRequirement()
    {
        OnTriggerBuyFeedback?.PlayFeedbacks();
        GoldVault.Instance.RemoveGold(CurrentPrice);
    }
}
