using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Drives the game as the start does: the scene, frames and device events.</summary>
public static class Play
{
    public static Scene Start(int seed = 1)
    {
        var scene = Scene.Build(seed);
        Wait(3);
        return scene;
    }

    public static void Wait(float seconds) => Program.Play("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));

    /// <summary>Moves the pointer over a world point, through the camera's projection.</summary>
    public static void Point(Vector3 world)
    {
        var camera = Camera.main;
        float unit = 2 * camera.orthographicSize / camera.pixelHeight;
        var offset = world - camera.transform.position;
        float x = camera.pixelWidth / 2f + Vector3.Dot(offset, camera.transform.right) / unit;
        float y = camera.pixelHeight / 2f + Vector3.Dot(offset, camera.transform.up) / unit;
        Program.Play(FormattableString.Invariant($"mouse {x} {y}"));
    }

    public static List<Tile> HandTiles() => PlayerHand.Instance.GetComponentsInChildren<HandSlotFollower>()
        .Select(f => f.HeldTile).Where(t => t != null).ToList();

    public static T Field<T>(object target, string name)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null) return (T)field.GetValue(target);
        }
        throw new System.MissingFieldException(name);
    }
}
