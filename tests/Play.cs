/*
 * Drives the running game from tests with the same inputs its loop takes: Program.Play receives
 * text lines such as "wait 0.2" or "mouse x y", and Engine.RunFrame advances one frame. Start
 * builds a seeded scene, Install lays tiles as the hand would, and Until runs frames until a phase
 * starts. The other helpers read hexes, hand slots and outline opacities, and reach private
 * fields, properties and methods through reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Drives the game as the start does: the scene, frames and device events.</summary>
public static class Play
{
    public static Scene Start(int seed = 1)
    {
        var scene = Scene.Build(seed);
        Wait(3);
        return scene;
    }

    /// <summary>
    /// The invariant culture keeps the decimal point a dot, so 0.2 is sent as "0.2" whatever the
    /// machine's locale.
    /// </summary>
    public static void Wait(float seconds) => Program.Play("wait " + seconds.ToString(CultureInfo.InvariantCulture));

    public static void Event(string line) => Program.Play(line);

    /// <summary>Moves the pointer over a world point, through the camera's projection.</summary>
    public static void Point(Vector3 world)
    {
        var camera = Camera.main;
        // World units per screen pixel in the orthographic view: with orthographicSize 10 and 500
        // pixels high, unit is 0.04, so a point 2 units right of the camera lands 50 pixels right
        // of the screen centre.
        float unit = 2 * camera.orthographicSize / camera.pixelHeight;
        var offset = world - camera.transform.position;
        float x = camera.pixelWidth / 2f + Vector3.Dot(offset, camera.transform.right) / unit;
        float y = camera.pixelHeight / 2f + Vector3.Dot(offset, camera.transform.up) / unit;
        Program.Play(FormattableString.Invariant($"mouse {x} {y}"));
    }

    public static void PointAtSlot(int slot) => Point(PlayerHand.Instance.GetComponentInChildren<HandSlots>()[slot].position);

    public static void Near(Vector3 expected, Vector3 actual) => Assert.InRange(Vector3.Distance(expected, actual), 0, 0.01f);

    public static Hex[] Hexes() => Map.Instance.GetComponentsInChildren<Hex>();

    public static List<HandSlotFollower> Followers() => PlayerHand.Instance.GetComponentsInChildren<HandSlotFollower>().ToList();

    /// <summary>The tiles in the hand, slot by slot.</summary>
    public static List<Tile> HandTiles()
    {
        var slots = PlayerHand.Instance.GetComponentInChildren<HandSlots>();
        // Only active slots are walked and empty ones dropped, so the list can be shorter than
        // ActiveSlots.
        return Enumerable.Range(0, slots.ActiveSlots).Select(i => PlayerHand.Instance.GetTileInSlot(slots[i])).Where(t => t != null).ToList();
    }

    /// <summary>Lays a new tile of the prefab on a hex, as PlayerHand does on a release over a zone.</summary>
    public static T Install<T>(Scene scene, int index) where T : Tile
    {
        var hex = Hexes()[index];
        // A fresh copy of the first prefab of type T, so the scene's prefab itself is not laid.
        var tile = UnityEngine.Object.Instantiate(scene.Tiles.OfType<T>().First());
        hex.InstallTile(tile);
        // Build zones are refreshed and OnTileInstalled raised after placing, and the 0.2 s wait
        // lets the game react before the caller checks anything.
        Map.Instance.TriggerNewBuildZones();
        PlayerHand.Instance.OnTileInstalled?.Invoke(hex);
        Wait(0.2f);
        return tile;
    }

    /// <summary>Runs frames until the game manager raises the start of the phase.</summary>
    public static void Until(GameManager.Phase phase, float maxSeconds = 60)
    {
        bool raised = false;
        // The flag is OR-ed, so a later phase start can't clear it once the phase was seen.
        Action<GameManager.Phase> listener = p => raised |= p == phase;
        GameManager.Instance.OnPhaseStart += listener;
        // maxSeconds is counted as 60 frames a second: the default 60 allows 3600 frames.
        for (int i = 0; i < maxSeconds * 60 && !raised; i++) Engine.RunFrame();
        // The listener is removed before the assertion so a failure does not leave it attached.
        GameManager.Instance.OnPhaseStart -= listener;
        Assert.True(raised, "no " + phase);
    }

    public static float Opacity(MeshRenderer renderer)
    {
        var block = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(block);
        return block.GetFloat(Shader.PropertyToID("_Opacity"));
    }

    public static float[] Outline(Hex hex, bool gateway = false) =>
        (gateway ? hex.outlineGateways : hex.outlineRoot).GetComponentsInChildren<MeshRenderer>(true).Select(Opacity).ToArray();

    public static T Field<T>(object target, string name) => (T)Member(target, name).GetValue(target);

    static FieldInfo Member(object target, string name)
    {
        // A Type target looks up static fields on that type; FieldInfo.GetValue ignores its object
        // argument for a static field.
        for (var type = target as Type ?? target.GetType(); type != null; type = type.BaseType)
        {
            // DeclaredOnly together with the walk up BaseType reaches private fields of base
            // classes, which GetField on the derived type alone does not return.
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null) return field;
        }
        throw new MissingFieldException(name);
    }

    public static void SetProperty(object target, string name, object value) => target.GetType().GetProperty(name).SetValue(target, value);

    public static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
}
