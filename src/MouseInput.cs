/*
 * Raycasts from the mouse on the chosen layers each frame to find the hovered hex. In the day
 * phase, while no tile is held, it also finds the hovered hand slot. Both changed events pass old
 * and new values and fire only when the value differs. Pressing over a slot asks PlayerHand to
 * activate that slot's tile; on success it marks a tile as held, fires OnHandTileActive and clears
 * the slot. Releasing clears the held state, fires OnHandTileRelease and resets the hovered hex.
 */
using System;
using UnityEngine;
using MoreMountains.Feedbacks;

public class MouseInput : MonoBehaviour
{
    [SerializeField]
    LayerMask searchLayers;

    public static MouseInput Instance { get; private set; }

    [SerializeField]
    MMFeedbacks OnTilePickup;

    public Action<Transform, Transform> OnSlotChanged;
    public Action<Hex, Hex> OnHoveredHexChanged;
    public Action OnHandTileActive;
    public Action OnHandTileRelease;

    public bool IsHandTileActive { get; private set; }
    public Hex HoveredHex { get; private set; }
    public Transform HoveredSlot { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, float.MaxValue, searchLayers);

        {
            // A miss leaves hit.collider null, so the hovered hex is cleared.
            Hex hex = hit.collider?.GetComponentInParent<Hex>();
            SetHoveredHex(hex);
        }

        if (!IsHandTileActive && GameManager.Instance.CurrentPhase == GameManager.Phase.Day)
        {
            HandSlots hand = hit.collider?.GetComponentInParent<HandSlots>();
            // The slot reported is the parent of the collider that was hit, not the HandSlots
            // object.
            SetHoveredSlot(hand != null ? hit.collider.transform.parent : null);
        }

        if (Input.GetMouseButtonDown(0) && HoveredSlot != null && 
            GameManager.Instance.CurrentPhase == GameManager.Phase.Day)
        {
            if (PlayerHand.Instance.SetActiveTile(HoveredSlot))
            {
                IsHandTileActive = true;
                OnHandTileActive?.Invoke();
                OnTilePickup?.PlayFeedbacks();

                SetHoveredSlot(null);
            }
        }

        if (Input.GetMouseButtonUp(0) && IsHandTileActive)
        {
            IsHandTileActive = false;
            OnHandTileRelease?.Invoke();
            SetHoveredHex(null);
        }
    }

    void SetHoveredHex(Hex newHex)
    {
        if (HoveredHex == newHex)
        {
            return;
        }

        Hex oldHex = HoveredHex;
        HoveredHex = newHex;

        OnHoveredHexChanged?.Invoke(oldHex, HoveredHex);
    }

    void SetHoveredSlot(Transform newSlot)
    {
        if (HoveredSlot == newSlot)
        {
            return;
        }

        Transform oldSlot = HoveredSlot;
        HoveredSlot = newSlot;

        OnSlotChanged?.Invoke(oldSlot, HoveredSlot);
    }
}
