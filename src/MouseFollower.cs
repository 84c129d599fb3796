/*
 * Moves a root transform, and any tile parented to it, toward a target with damped, speed-capped
 * motion, tilting it as it moves. The target snaps to a hovered hex that accepts tiles; otherwise
 * it follows the pointer ray's hit on the y = 0 floor, plus offset. AttachTile and DetachTile pass
 * a tile in and out. The last instance to wake becomes Instance.
 */
using UnityEngine;

public class MouseFollower : MonoBehaviour
{
    public static MouseFollower Instance { get; private set; }
    public Vector3 Position => root.position;
    public Quaternion Rotation => root.rotation;
    public Tile TileInHand => heldTile;

    [SerializeField] private Vector3 offset = Vector3.zero;
    [SerializeField] private Transform target;
    [SerializeField] private Transform root;
    [SerializeField] private float damping = 0.1f;
    [SerializeField] private float maxSpeed = 25f;
    [SerializeField] private float angularDamping = 0.1f;
    [SerializeField] private float angularMaxSpeed = 25f;
    [SerializeField] private Vector2 angularMix = Vector2.zero;
    private Plane floor;
    private Vector3 velocity;
    private Vector3 angularVelocity;
    private Tile heldTile;

    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        floor = new Plane(Vector3.up, Vector3.zero);
    }

    public void AttachTile(Tile tile, Vector3 startPosition, Quaternion startRotation)
    {
        // Snapping root to the given pose first makes the tile start where it was and then glide
        // toward the target.
        root.SetPositionAndRotation(startPosition, startRotation);
        heldTile = tile;
        heldTile.transform.SetParent(root);
        heldTile.transform.SetPositionAndRotation(root.position, root.rotation);
    }

    public Tile DetachTile()
    {
        if (heldTile == null)
        {
            Debug.LogError("no tile to detach");
            return null;
        }
        Tile tile = heldTile;
        // The tile is unparented to the scene root, and the caller takes over its placement.
        heldTile.transform.SetParent(null);
        heldTile = null;
        return tile;
    }


    private void Update()
    {
        // Create a ray from the Mouse click position
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        Hex hovered = MouseInput.Instance.HoveredHex;
        if (hovered != null && hovered.AcceptsTiles)
        {
            target.transform.position = hovered.transform.position;
        }
        else if (floor.Raycast(ray, out var distance))
        {
            // Get the point that is clicked.
            var hitPoint = ray.GetPoint(distance);
            target.transform.position = hitPoint + offset;
        }

        // Damping is a per-frame multiplier: at 0.1, a tenth of last frame's velocity carries over
        // before the pull toward the target is added. If the ray misses the floor, the target
        // keeps its last position.
        velocity *= damping;
        angularVelocity *= angularDamping;

        velocity += (target.transform.position - root.position) * Time.deltaTime * maxSpeed;
        velocity = Vector3.ClampMagnitude(velocity, maxSpeed);

        Vector3 angularDestination = Vector3.zero;
        angularDestination.x = Vector3.SignedAngle(root.forward, Vector3.forward, Vector3.right);
        angularDestination.z = Vector3.SignedAngle(root.right, Vector3.right, Vector3.forward);

        // Pitch and roll are pulled back against the current tilt and pushed by forward (z) and
        // sideways (x) velocity through angularMix, so the tile leans into its motion.
        angularVelocity.x += (-angularDestination.x + velocity.z * angularMix.x) * Time.deltaTime * angularMaxSpeed;
        angularVelocity.z += (-angularDestination.z + velocity.x * angularMix.y) * Time.deltaTime * angularMaxSpeed;

        // Velocity is added to the position once per frame, so maxSpeed caps movement in units per
        // frame.
        root.position += velocity;
        angularDestination += angularVelocity;
        // Yaw is forced to zero every frame.
        angularDestination.y = 0;
        root.eulerAngles = angularDestination;
    }
}
