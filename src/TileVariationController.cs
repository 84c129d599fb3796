/*
 * On start, activates one randomly chosen child and, if enabled, rotates it by a random multiple
 * of 60 degrees, from 0 to 300.
 */
using UnityEngine;

public class TileVariationController : MonoBehaviour
{
    [SerializeField] private bool alsoRandomizeRotation;

    void Start()
    {
        var choice = UnityEngine.Random.Range(0, transform.childCount);
        var tilePart = transform.GetChild(choice);
        tilePart.gameObject.SetActive(true);
        if (alsoRandomizeRotation)
        {
            tilePart.localRotation = Quaternion.Euler(0, 60 * UnityEngine.Random.Range(0, 6), 0);
        }
    }
}
