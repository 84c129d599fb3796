/*
 * Builds one flat hexagon mesh and assigns it to this object's MeshFilter and MeshCollider. The
 * mesh lives in a static field, so every instance shares it. Awake, which also runs in the editor,
 * creates the mesh on first use and afterwards only reassigns it.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteAlways]
public class FlatHexagonMesh : MonoBehaviour
{
    static Mesh hexMesh;
    MeshFilter _filter;
    MeshFilter Filter
    {
        get
        {
            // The cached component is fetched again whenever it is missing or destroyed; if there
            // is none this returns null and ApplyMesh skips it.
            if (!_filter) return _filter = GetComponent<MeshFilter>();
            else return _filter;
        }
    }
    MeshCollider _collider;
    MeshCollider MCollider
    {
        get
        {
            if (!_collider) return _collider = GetComponent<MeshCollider>();
            else return _collider;
        }
    }

    private void Awake()
    {
        GenerateMesh();
    }

    void GenerateMesh()
    {
        if (hexMesh != null)
        {
            ApplyMesh();
            return;
        }

        hexMesh = new Mesh();
        hexMesh.name = "HexMesh";

        var verts = new List<Vector3>(HexMetrics.corners);
        // Vertex 0 is the centre, so corner k of HexMetrics.corners lands at index k+1 (1 to 6).
        verts.Insert(0, Vector3.zero);
        hexMesh.SetVertices(verts);

        // Six fan triangles (0, k, k+1), the last wrapping from vertex 6 back to 1.
        var tris = new List<int>();
        tris.Add(0);
        tris.Add(1);
        tris.Add(2);
        tris.Add(0);
        tris.Add(2);
        tris.Add(3);
        tris.Add(0);
        tris.Add(3);
        tris.Add(4);
        tris.Add(0);
        tris.Add(4);
        tris.Add(5);
        tris.Add(0);
        tris.Add(5);
        tris.Add(6);
        tris.Add(0);
        tris.Add(6);
        tris.Add(1);

        hexMesh.SetTriangles(tris, 0);
        // Passing false keeps the CPU-side copy, so the mesh stays readable.
        hexMesh.UploadMeshData(false);

        ApplyMesh();
    }

    void ApplyMesh()
    {
        if (Filter != null)
        {
            Filter.sharedMesh = hexMesh;
        }
        if (MCollider != null)
        {
            MCollider.sharedMesh = hexMesh;
        }
    }
}
