// Stand-in for Unity's rendering, animation and audio parts, which have no renderer, sound or
// animation here: plain stores of what the game sets (shader globals, materials, property blocks,
// meshes, animator parameters, volume), AnimationCurve evaluation, Sprite and Gizmos.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        public static int PropertyToID(string name) => ids.TryGetValue(name, out var id) ? id : ids[name] = ids.Count + 1;
        public static void SetGlobalColor(string name, Color value) => globals[name] = value;
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetColor(string name, Color value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var value) ? value : 0f;
    }

    public class MeshRenderer : Component
    {
        MaterialPropertyBlock block;

        public bool HasPropertyBlock() => block != null;

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.floats.Clear();
            foreach (var pair in block?.floats ?? new Dictionary<int, float>()) dest.floats[pair.Key] = pair.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = new MaterialPropertyBlock();
            foreach (var pair in properties.floats) block.floats[pair.Key] = pair.Value;
        }
    }

    public class Mesh : Object
    {
        internal Vector3[] vertices = new Vector3[0];
        internal int[] triangles = new int[0];

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        /// <summary>
        /// The submesh is ignored and one triangle list is kept, unlike Unity, which stores
        /// triangles per submesh.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh) => triangles = inTriangles.ToArray();
        /// <summary>
        /// Does nothing in this stub, so the mesh stays readable, unlike Unity, which uploads it
        /// and, given true, frees its CPU copy.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Animator : Component
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class AudioSource : Component
    {
        public float volume = 1f;
    }

    public class Sprite : Object { }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys.OrderBy(k => k.time).ToArray();

        /// <summary>Linear between keys, clamped to the first and last key.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
            }
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>
    /// Not a Transform in this stub, unlike Unity, where RectTransform derives from Transform.
    /// </summary>
    public class RectTransform
    {
        public Vector2 sizeDelta;
    }
}
