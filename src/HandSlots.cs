/*
 * Treats the child transforms as hand slots, shows the first N of them and spaces them in a row
 * centred on local X = 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandSlots : MonoBehaviour
{
    public Transform this[int index] => Slots[index];
    public int Count => Slots.Count;
    public int ActiveSlots { get; private set; }

    List<Transform> Slots = new List<Transform>();

    [SerializeField] private float padding;

    private void Awake()
    {
        // Child order fixes slot order, so Slots[i] is the i-th child; every slot starts hidden.
        foreach (Transform item in transform)
        {
            Slots.Add(item);
            item.gameObject.SetActive(false);
        }
        ActiveSlots = 0;
    }

    public void SetSlotCount(int count)
    {
        // Only a warning: ActiveSlots is capped at the slots there are.
        if (count > Slots.Count)
        {
            Debug.LogWarning("too many slots required");
        }
        ActiveSlots = Mathf.Min(count, Slots.Count);
        for (int i = 0; i < Slots.Count; i++)
        {
            Slots[i].gameObject.SetActive(count > i);
        }
        LayoutSlots();
    }

    void LayoutSlots()
    {
        float spacing = HexMetrics.innerRadius * 2f + padding;
        // Centres the row on zero: 3 active slots with spacing 10 give start -10 and positions
        // -10, 0 and 10.
        float start = -spacing * ((ActiveSlots - 1) / 2f);
        for (int i = 0; i < ActiveSlots; i++)
        {
            Slots[i].transform.localPosition = new Vector3(start + spacing * i, 0, 0);
        }
    }

}
