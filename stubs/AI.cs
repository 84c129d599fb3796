// Stand-in for Unity's navigation (UnityEngine.AI) and the AI Navigation package
// (Unity.AI.Navigation): the surface is the world-space triangles of the meshes under the
// NavMeshSurface, SamplePosition finds the nearest point on them, and an agent walks a straight
// line toward its destination.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        internal static readonly List<(Vector3 a, Vector3 b, Vector3 c)> triangles = new List<(Vector3, Vector3, Vector3)>();

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            float best = maxDistance;
            bool found = false;
            foreach (var (a, b, c) in triangles)
            {
                var point = Closest(sourcePosition, a, b, c);
                float distance = Vector3.Distance(point, sourcePosition);
                if (distance <= best)
                {
                    best = distance;
                    hit.position = point;
                    found = true;
                }
            }
            return found;
        }

        static Vector3 Closest(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            // Projected onto the triangle's plane when the projection falls inside, else the
            // nearest point of its three edges.
            var n = Vector3.Cross(b - a, c - a).normalized;
            var projected = p - n * Vector3.Dot(p - a, n);
            bool Inside(Vector3 from, Vector3 to) => Vector3.Dot(Vector3.Cross(to - from, projected - from), n) >= 0;
            if (Inside(a, b) && Inside(b, c) && Inside(c, a)) return projected;
            return new[] { OnSegment(p, a, b), OnSegment(p, b, c), OnSegment(p, c, a) }
                .OrderBy(q => Vector3.Distance(q, p)).First();
        }

        static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / Vector3.Dot(ab, ab));
        }

        internal static bool OnMesh(Vector3 position) => SamplePosition(position, out _, 0.5f, AllAreas);
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3? destination;

        /// <summary>False when the agent or the destination is off the navmesh.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!NavMesh.OnMesh(transform.position) || !NavMesh.SamplePosition(target, out var hit, 0.5f, NavMesh.AllAreas)) return false;
            destination = hit.position;
            return true;
        }

        internal static void MoveAll()
        {
            foreach (var agent in Engine.components.OfType<NavMeshAgent>().ToList())
            {
                if (agent.destination == null || agent.isStopped || !agent.enabled || !agent.gameObject.activeInHierarchy) continue;
                var toGo = agent.destination.Value - agent.transform.position;
                float step = agent.speed * Time.deltaTime;
                agent.transform.position += toGo.magnitude <= step ? toGo : toGo.normalized * step;
            }
        }
    }
}

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : Behaviour
    {
        /// <summary>Records the triangles of every active mesh under this transform as the walkable surface.</summary>
        public void BuildNavMesh()
        {
            NavMesh.triangles.Clear();
            foreach (var filter in GetComponentsInChildren<MeshFilter>().Where(f => f.sharedMesh != null))
            {
                var mesh = filter.sharedMesh;
                var t = filter.transform;
                for (int i = 0; i + 2 < mesh.triangles.Length; i += 3)
                {
                    NavMesh.triangles.Add((t.TransformPoint(mesh.vertices[mesh.triangles[i]]),
                        t.TransformPoint(mesh.vertices[mesh.triangles[i + 1]]),
                        t.TransformPoint(mesh.vertices[mesh.triangles[i + 2]])));
                }
            }
        }
    }
}
