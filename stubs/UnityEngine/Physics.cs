// Stand-in for Unity's physics and camera: colliders (a MeshCollider's triangles in world space,
// a sphere for triggers and bodies), Physics.Raycast and OverlapSphereNonAlloc with a layer mask,
// trigger enter and exit messages, Ray, Plane, LayerMask, and an orthographic Camera.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct Plane
    {
        Vector3 normal;
        float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            enter = 0f;
            if (Mathf.Clamp(along, -1e-6f, 1e-6f) == along) return false;
            enter = (-Vector3.Dot(ray.origin, normal) - distance) / along;
            return enter > 0;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        internal float distance;
    }

    public class Collider : Component
    {
        public bool isTrigger;

        internal virtual bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            return false;
        }

        internal virtual bool Contains(Vector3 point) => false;
    }

    /// <summary>
    /// This stub keeps the base Raycast, so Physics.Raycast never hits a sphere, unlike Unity;
    /// Contains uses only the transform position and radius.
    /// </summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override bool Contains(Vector3 point) => Vector3.Distance(point, transform.position) <= radius;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        /// <summary>
        /// Back faces count as hits here, unlike Unity, whose queries skip back faces by default.
        /// </summary>
        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = float.MaxValue;
            if (sharedMesh == null) return false;
            var t = sharedMesh.triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                // Moller-Trumbore, both faces.
                var a = transform.TransformPoint(sharedMesh.vertices[t[i]]);
                var e1 = transform.TransformPoint(sharedMesh.vertices[t[i + 1]]) - a;
                var e2 = transform.TransformPoint(sharedMesh.vertices[t[i + 2]]) - a;
                var p = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Clamp(det, -1e-8f, 1e-8f) == det) continue;
                var s = ray.origin - a;
                float u = Vector3.Dot(s, p) / det;
                var q = Vector3.Cross(s, e1);
                float v = Vector3.Dot(ray.direction, q) / det;
                float d = Vector3.Dot(e2, q) / det;
                if (u >= 0 && v >= 0 && u + v <= 1 && d >= 0 && d < distance) distance = d;
            }
            return distance < float.MaxValue;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider trigger, Collider other)> inside = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Active(int layerMask) => Engine.components.OfType<Collider>()
            .Where(c => c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (var c in Active(layerMask))
            {
                if (c.Raycast(ray, out var d) && d <= hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = d };
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// This stub tests only each collider's transform position against the sphere, unlike
        /// Unity, which tests the collider's shape.
        /// </summary>
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            int count = 0;
            foreach (var c in Active(layerMask).Where(c => Vector3.Distance(c.transform.position, position) <= radius))
            {
                if (count == results.Length) break;
                results[count++] = c;
            }
            return count;
        }

        /// <summary>
        /// A pair is inside when the other collider's position lies in the trigger, with no
        /// Rigidbody needed, unlike Unity, which needs one and tests shapes.
        /// </summary>
        internal static void UpdateTriggers()
        {
            var colliders = Active(~0);
            var now = new HashSet<(Collider trigger, Collider other)>(
                from trigger in colliders.Where(c => c.isTrigger)
                from other in colliders.Where(c => !c.isTrigger && c.gameObject != trigger.gameObject)
                where trigger.Contains(other.transform.position)
                select (trigger, other));
            foreach (var (trigger, other) in now.Except(inside)) Notify("OnTriggerEnter", trigger, other);
            foreach (var (trigger, other) in inside.Except(now).Where(p => p.trigger && p.other)) Notify("OnTriggerExit", trigger, other);
            inside = now;
        }

        static void Notify(string message, Collider trigger, Collider other)
        {
            foreach (var b in trigger.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, message, other);
            foreach (var b in other.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, message, trigger);
        }

        internal static void Reset() => inside.Clear();
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int pixelWidth = 1600, pixelHeight = 1000;

        /// <summary>
        /// This stub takes the first enabled, active camera with no tag check, unlike Unity, which
        /// returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy);

        /// <summary>Orthographic: the ray starts on the camera's plane under the pixel and runs along its forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float unit = 2f * orthographicSize / pixelHeight;
            var origin = transform.position
                + transform.right * ((position.x - pixelWidth / 2f) * unit)
                + transform.up * ((position.y - pixelHeight / 2f) * unit);
            return new Ray(origin, transform.forward);
        }
    }
}
