/*
 * Carries one tile under tileRoot and moves that root each frame toward a target transform with a
 * damped spring, optionally shifted by a highlight offset. AttachTile snaps the root to a start
 * pose and parents the tile to it. DetachTile unparents the tile and returns it. SetTarget and
 * SetOffset decide where the root heads.
 */
using UnityEngine;

public class HandSlotFollower : MonoBehaviour
{
    [SerializeField] private Vector3 highlightOffset = Vector3.zero;
    [SerializeField] private float damping = 0.1f;
    [SerializeField] private float maxSpeed = 25;
    [SerializeField] private Transform tileRoot;

    private Transform target;
    private Vector3 velocity;
    private bool isOffset;
    private float offsetDirection;
    private Tile heldTile;

    public Vector3 Position => tileRoot.position;
    public Quaternion Rotation => tileRoot.rotation;
    public Tile HeldTile => heldTile;

    public void SetTarget(Transform target) => this.target = target;

    public void AttachTile(Tile tile, Vector3 startPosition, Quaternion startRotation)
    {
        tileRoot.SetPositionAndRotation(startPosition, startRotation);
        // Zeroing velocity stops motion from the previous tile from carrying over into this one.
        velocity = Vector3.zero;
        heldTile = tile;
        heldTile.transform.SetParent(tileRoot);
        heldTile.transform.SetPositionAndRotation(tileRoot.position, tileRoot.rotation);
    }

    public Tile DetachTile()
    {
        if (heldTile == null) 
        {
            Debug.LogError("no tile to detach");
            return null;
        }
        var tile = heldTile;
        heldTile.transform.SetParent(null);
        heldTile = null;
        return tile;
    }

    public void SetOffset(bool isOffset, float direction = 1)
    {
        this.isOffset = isOffset;
        offsetDirection = direction;
    }

    private void Update()
    {
        if (target == null) return;
        // The offset is turned from local into world space, and a direction of -1 mirrors it.
        var actualOffset = transform.TransformDirection(isOffset ? highlightOffset : Vector3.zero) * offsetDirection;
        // Velocity keeps damping (0.1) of its last value, then adds the gap times deltaTime times
        // maxSpeed. At 60 fps with maxSpeed 25, a 1-unit gap adds about 0.42 per frame.
        velocity *= damping;
        velocity += ((target.transform.position + actualOffset) - tileRoot.position) * Time.deltaTime * maxSpeed;
        tileRoot.position += velocity;
    }
}
