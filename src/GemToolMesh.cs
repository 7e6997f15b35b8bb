using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds outline meshes: a band of lineWidth along a path, with u running along the line (one
/// repeat per lineWidth * lineUVScale) and v across it. Corners are square.
/// </summary>
public static class GemToolMesh
{
    /// <summary>
    /// Outline of the union of the cells, in the space of a transform placed at cell (0, 0): every
    /// cell side with no listed neighbour gets a band, pushed out by border. Cell steps come from
    /// Coordinate, and cellScale gives the cell size along them.
    /// </summary>
    public static Mesh CreateBoundMeshFromBlocks(Point[] cells, Vector2 cellScale, float border, float cornerRadius, float lineWidth,
        float lineUVScale, LineOffset outerOffset, LineOffset innerOffset, Transform parent, bool isBoardBound)
    {
        HashSet<long> filled = new HashSet<long>();
        foreach (Point p in cells)
        {
            filled.Add(Key(p.x, p.y));
        }

        Vector3 origin = Coordinate.PuzzleToWorld(new Point(0, 0));
        Vector3 stepX = (Coordinate.PuzzleToWorld(new Point(1, 0)) - origin).normalized;
        Vector3 stepY = (Coordinate.PuzzleToWorld(new Point(0, 1)) - origin).normalized;
        Vector3 halfX = stepX * (cellScale.x * 0.5f + border);
        Vector3 halfY = stepY * (cellScale.y * 0.5f + border);

        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> triangles = new List<int>();
        foreach (Point p in cells)
        {
            Vector3 c = Coordinate.PuzzleToWorld(p) - origin;
            // Each side is walked with its outward normal on the right, so all quads wind alike.
            if (!filled.Contains(Key(p.x + 1, p.y)))
                AddBand(vertices, uvs, triangles, c + halfX - halfY, c + halfX + halfY, stepX, lineWidth, lineUVScale, outerOffset);
            if (!filled.Contains(Key(p.x - 1, p.y)))
                AddBand(vertices, uvs, triangles, c - halfX + halfY, c - halfX - halfY, -stepX, lineWidth, lineUVScale, outerOffset);
            if (!filled.Contains(Key(p.x, p.y + 1)))
                AddBand(vertices, uvs, triangles, c + halfY + halfX, c + halfY - halfX, stepY, lineWidth, lineUVScale, outerOffset);
            if (!filled.Contains(Key(p.x, p.y - 1)))
                AddBand(vertices, uvs, triangles, c - halfY - halfX, c - halfY + halfX, -stepY, lineWidth, lineUVScale, outerOffset);
        }
        return Build(vertices, uvs, triangles);
    }

    /// <summary>
    /// Outline of a rectangle, in the rectangle's own space.
    /// </summary>
    public static Mesh CreateBoundMeshFromRect(Rect rc, float lineWidth, float cornerRadius, float lineUVScale, LineOffset offset)
    {
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> triangles = new List<int>();
        Vector3 a = new Vector3(rc.xMin, rc.yMin, 0f), b = new Vector3(rc.xMax, rc.yMin, 0f);
        Vector3 c = new Vector3(rc.xMax, rc.yMax, 0f), d = new Vector3(rc.xMin, rc.yMax, 0f);
        AddBand(vertices, uvs, triangles, a, b, Vector3.down, lineWidth, lineUVScale, offset);
        AddBand(vertices, uvs, triangles, b, c, Vector3.right, lineWidth, lineUVScale, offset);
        AddBand(vertices, uvs, triangles, c, d, Vector3.up, lineWidth, lineUVScale, offset);
        AddBand(vertices, uvs, triangles, d, a, Vector3.left, lineWidth, lineUVScale, offset);
        return Build(vertices, uvs, triangles);
    }

    static long Key(int x, int y)
    {
        return ((long)x << 32) ^ (uint)y;
    }

    /// <summary>
    /// One quad along from-to, on the outward side (Outer), the inward side (Inner) or centred on
    /// the path. Both ends run on by the band's width so neighbouring sides close their corner.
    /// </summary>
    static void AddBand(List<Vector3> vertices, List<Vector2> uvs, List<int> triangles, Vector3 from, Vector3 to, Vector3 outward,
        float lineWidth, float lineUVScale, LineOffset offset)
    {
        float outer = offset == LineOffset.Outer ? lineWidth : offset == LineOffset.Inner ? 0f : lineWidth * 0.5f;
        float inner = outer - lineWidth;
        Vector3 along = (to - from).normalized * Mathf.Max(outer, -inner);
        from -= along;
        to += along;

        int i = vertices.Count;
        vertices.Add(from + outward * inner);
        vertices.Add(from + outward * outer);
        vertices.Add(to + outward * outer);
        vertices.Add(to + outward * inner);

        float u = Vector3.Distance(from, to) / Mathf.Max(lineWidth * lineUVScale, 0.0001f);
        uvs.Add(new Vector2(0f, 0f));
        uvs.Add(new Vector2(0f, 1f));
        uvs.Add(new Vector2(u, 1f));
        uvs.Add(new Vector2(u, 0f));

        triangles.AddRange(new int[] { i, i + 1, i + 2, i, i + 2, i + 3 });
    }

    static Mesh Build(List<Vector3> vertices, List<Vector2> uvs, List<int> triangles)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }
}
