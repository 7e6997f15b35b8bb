/*
 * Builds a flat mesh from a list of outline points and sets its local z to one of two depths,
 * chosen by whether it is a mask.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardMeshHandler : BMRecycler
{

    [SerializeField]
    MeshFilter filter;

    public void SetMesh(List<Vector3> vec, bool isMask)
    {
        
        // The mesh gets vec.Count-1 points; vec[0] is left out, so vec needs at least one entry.
        Vector3[] vertices = new Vector3[vec.Count-1];
        Vector2[] outline = new Vector2[vec.Count-1];

        for (int i = 0; i < vec.Count-1; i++)
        {
            // Points are copied in reverse: with 5 points, vertices are vec[4], vec[3], vec[2],
            // vec[1].
            vertices[i] = vec[vec.Count-(i+1)];
            outline[i] = vertices[i];
        }
        
        Triangulator tr = new Triangulator(outline);
        int[] indices = tr.Triangulate();

        Mesh msh = new Mesh();
        
        msh.vertices = vertices;
        msh.triangles = indices;

        msh.RecalculateNormals();
        msh.RecalculateBounds();

        filter.mesh = msh;

        // A mask sits at z 0.1 and any other board at z 0.2.
        Vector3 depth = (isMask) ? new Vector3(0f, 0f, 0.1f) : new Vector3(0f, 0f, 0.2f);
        transform.localPosition = depth;
    }
}
