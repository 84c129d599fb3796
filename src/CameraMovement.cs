/*
 * Pans this object over the ground with WASD or the arrow keys at a fixed speed per second. It
 * moves along the main camera's forward and right directions with Y removed, so movement follows
 * the view. Each move clamps the position into the bounds rectangle. Escape quits.
 */
using UnityEngine;
using MoreMountains.Tools;

public class CameraMovement : MonoBehaviour
{
    [SerializeField] private float targetSpeed = 5f;
    [SerializeField] private Vector4 bounds;

    // Camera forward and right vectors:
    Vector3 forward_;
    Vector3 right_;

    void Start()
    {
        // Make sure to set the Y to 0 and normalise the vectors after:
        forward_ = Camera.main.transform.forward.MMSetY(0).normalized;
        right_ = Camera.main.transform.right.MMSetY(0).normalized;
    }

    void Update()
    {
        // Camera movement (WASD):
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            MoveTarget(right_);
        }
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            MoveTarget(-forward_);
        }
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            MoveTarget(-right_);
        }
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            MoveTarget(forward_);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }

    private void MoveTarget(Vector3 dir)
    {
        transform.position += dir * targetSpeed * Time.deltaTime;
        // bounds.x and bounds.y limit X, bounds.z and bounds.w limit Z, and Y is forced to 0.
        transform.position = new Vector3(
            Mathf.Clamp(transform.position.x, bounds.x, bounds.y),
            0,
            Mathf.Clamp(transform.position.z, bounds.z, bounds.w)
        );
    }
}
