/*
 * Hexagon size constants: an outer radius of 5, an inner (centre-to-edge) radius of √3/2 of that,
 * about 4.33, and six pointy-top corners listed clockwise from +Z.
 */
using UnityEngine;

public static class HexMetrics
{
    public const float outerRadius = 5f;
    public const float innerRadius = outerRadius * 0.866025404f;

    public static Vector3[] corners = {
        new Vector3(0f, 0f, outerRadius),
        new Vector3(innerRadius, 0f, 0.5f * outerRadius),
        new Vector3(innerRadius, 0f, -0.5f * outerRadius),
        new Vector3(0f, 0f, -outerRadius),
        new Vector3(-innerRadius, 0f, -0.5f * outerRadius),
        new Vector3(-innerRadius, 0f, 0.5f * outerRadius)
    };
}
