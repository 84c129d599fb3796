/*
 * Manages the hand as a pool of slot followers. CurrentHand lists the busy followers in hand
 * order, FreeFollowers the idle ones, and follower i is sent to slot i. Picking a slot moves its
 * tile to the MouseFollower if enough gold is held. Releasing the tile installs it on a hovered
 * hex that accepts tiles, or else returns it to the hand index it came from. Adding, removing and
 * returning re-lay the slots.
 */
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PlayerHand : MonoBehaviour
{
    public static PlayerHand Instance { get; private set; }
    public Action<Hex> OnTileInstalled;
    public MMFeedbacks OnTileReturn;
    public MMFeedbacks OnTileAdded;

    HandSlots _slots;
    HandSlots Slots
    {
        get
        {
            if (!_slots) return _slots = GetComponentInChildren<HandSlots>();
            else return _slots;
        }
    }

    List<HandSlotFollower> FreeFollowers = new List<HandSlotFollower>();
    List<HandSlotFollower> CurrentHand = new List<HandSlotFollower>();
    /// <summary>
    /// Hand index of the tile last picked up; Return reinserts the tile there.
    /// </summary>
    int LastActiveTileIndex;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        FreeFollowers = GetComponentsInChildren<HandSlotFollower>().ToList();
        MouseInput.Instance.OnSlotChanged += OnSlotChanged;
        MouseInput.Instance.OnHandTileRelease += OnHandTileRelease;
    }

    public Tile GetTileInSlot(Transform slot)
    {
        // Slots are the HandSlots children in sibling order, and follower i targets Slots[i], so a
        // slot's sibling index is its hand index.
        int slotIndex = slot.GetSiblingIndex();
        if (slotIndex >= CurrentHand.Count) return null;
        return CurrentHand[slotIndex].HeldTile;
    }

    public bool SetActiveTile(Transform slot)
    {
        int slotIndex = slot.GetSiblingIndex();
        if (slotIndex >= CurrentHand.Count) return false;
        HandSlotFollower holder = CurrentHand[slotIndex];
        Tile tile = holder.HeldTile;
        // When the tile costs too much, it stays in the hand and only its too-expensive reaction
        // plays.
        if (GoldVault.Instance.Gold < tile.CurrentPrice)
        {
            tile.TriggerTooExpensive();
            return false;
        }
        Tile onMouse = holder.DetachTile();
        MouseFollower.Instance.AttachTile(onMouse, holder.Position, holder.Rotation);
        // RemoveAt frees the now-empty follower and shifts later tiles down one slot.
        RemoveAt(slotIndex);
        LastActiveTileIndex = slotIndex;
        return true;
    }

    private void OnHandTileRelease()
    {
        Hex hoveredHex = MouseInput.Instance.HoveredHex;
        if (hoveredHex != null && hoveredHex.AcceptsTiles)
        {
            var readyTile = MouseFollower.Instance.DetachTile();
            hoveredHex.InstallTile(readyTile);
            Map.Instance.TriggerNewBuildZones();
            OnTileInstalled?.Invoke(hoveredHex);
        }
        else
        {
            var returnTile = MouseFollower.Instance.DetachTile();
            Return(returnTile);
        }
    }

    private void OnSlotChanged(Transform previous, Transform current)
    {
        // Slot offsets are left unchanged while a hand tile is active.
        if (MouseInput.Instance.IsHandTileActive) return;

        if (previous != null)
        {
            int pindex = previous.GetSiblingIndex();
            if (pindex < CurrentHand.Count)
            {
                CurrentHand[pindex].SetOffset(false);
            }
        }
        if (current != null)
        {
            int cindex = current.GetSiblingIndex();
            if (cindex < CurrentHand.Count)
            {
                CurrentHand[cindex].SetOffset(true);
            }
        }
    }

    public void Add(Tile tile, int price, int? overrideCount = null)
    {
        // With no free follower, the tile is not added.
        if (FreeFollowers.Count == 0)
        {
            Debug.LogError("can't add no more room");
            return;
        }
        var follower = FreeFollowers[0];
        FreeFollowers.RemoveAt(0);
        CurrentHand.Add(follower);
        // The passed tile serves as a template; the hand holds a new copy carrying the given
        // price.
        var newer = Instantiate(tile);
        newer.CurrentPrice = price;
        // The entry point is 12 inner radii (about 52 units) along the follower's local X, so a
        // new tile slides in from that side.
        Vector3 entry = follower.transform.TransformPoint(new Vector3(HexMetrics.innerRadius * 12f, 0, 0));
        follower.AttachTile(newer, entry, follower.transform.rotation);
        if (price > 0)
        {
            newer.EnablePriceRequirement();
        }
        OnTileAdded?.PlayFeedbacks();
        // overrideCount lets the number of shown slots differ from the hand size.
        UpdateTargets(overrideCount);
    }

    public IEnumerator Clear()
    {
        // Each tile is offset by -2 in turn, 0.1 s apart, before all are destroyed and their
        // followers freed.
        for (int pos = 0; pos < CurrentHand.Count; pos++)
        {
            CurrentHand[pos].SetOffset(true, -2f);
            yield return MMCoroutine.WaitFor(0.1f);
        }
        yield return MMCoroutine.WaitFor(0.1f);
        while (CurrentHand.Count > 0)
        {
            Destroy(CurrentHand[0].HeldTile.gameObject);
            RemoveAt(0);
        }
        // Sorting the pool by sibling index makes later Adds take followers in hierarchy order
        // again.
        FreeFollowers = FreeFollowers.OrderBy(m => m.transform.GetSiblingIndex()).ToList();
    }

    private void Return(Tile tile)
    {
        if (tile == null) return;
        // With no free follower, the returned tile is destroyed.
        if (FreeFollowers.Count == 0)
        {
            Debug.LogError("can't return no more room: bye bye tile");
            Destroy(tile.gameObject);
            return;
        }
        var follower = FreeFollowers[0];
        FreeFollowers.RemoveAt(0);
        // Inserting at LastActiveTileIndex puts the tile back in the slot it left and shifts later
        // tiles one slot right.
        CurrentHand.Insert(LastActiveTileIndex, follower);
        Vector3 entry = MouseFollower.Instance.Position;
        follower.AttachTile(tile, entry, follower.transform.rotation);
        OnTileReturn?.PlayFeedbacks();
        UpdateTargets();
    }

    public void RemoveAt(int pos)
    {
        if (pos >= CurrentHand.Count)
        {
            Debug.LogError("can't remove: no tile at pos");
            return;
        }
        var follower = CurrentHand[pos];
        CurrentHand.RemoveAt(pos);
        FreeFollowers.Add(follower);
        // The freed follower loses its offset and its slot target.
        follower.SetOffset(false);
        follower.SetTarget(null);
        UpdateTargets();
    }

    private void UpdateTargets(int? overrideCount = null)
    {
        Slots.SetSlotCount(overrideCount ?? CurrentHand.Count);
        for (int i = 0; i < CurrentHand.Count; i++)
        {
            CurrentHand[i].SetTarget(Slots[i]);
        }
    }
}
