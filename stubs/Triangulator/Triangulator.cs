// Stand-in for the Unity wiki's Triangulator script: triangulates a simple polygon by ear clipping.
using System.Collections.Generic;
using UnityEngine;

public class Triangulator
{
    private readonly Vector2[] _points;

    public Triangulator(Vector2[] points)
    {
        _points = points;
    }

    /// <summary>
    /// Indices into the points, three a triangle, each triangle clockwise (Unity's front face seen along +z).
    /// </summary>
    public int[] Triangulate()
    {
        List<int> triangles = new List<int>();
        List<int> polygon = new List<int>();
        for (int i = 0; i < _points.Length; i++)
        {
            polygon.Add(i);
        }
        float winding = Mathf.Sign(SignedArea());

        while (polygon.Count >= 3)
        {
            // An ear: a convex corner whose triangle holds no other corner. A degenerate polygon
            // may have none; its first corner is cut then, so the loop always ends.
            int ear = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                if (IsEar(polygon, i, winding))
                {
                    ear = i;
                    break;
                }
            }

            int prev = polygon[(ear + polygon.Count - 1) % polygon.Count];
            int next = polygon[(ear + 1) % polygon.Count];
            if (winding > 0)
            {
                triangles.AddRange(new[] { next, polygon[ear], prev });
            }
            else
            {
                triangles.AddRange(new[] { prev, polygon[ear], next });
            }
            polygon.RemoveAt(ear);
        }

        return triangles.ToArray();
    }

    private float SignedArea()
    {
        float area = 0f;
        for (int i = 0; i < _points.Length; i++)
        {
            Vector2 a = _points[i];
            Vector2 b = _points[(i + 1) % _points.Length];
            area += a.x * b.y - b.x * a.y;
        }
        return area / 2f;
    }

    private bool IsEar(List<int> polygon, int i, float winding)
    {
        int ia = polygon[(i + polygon.Count - 1) % polygon.Count];
        int ic = polygon[(i + 1) % polygon.Count];
        Vector2 a = _points[ia];
        Vector2 b = _points[polygon[i]];
        Vector2 c = _points[ic];
        if (Cross(a, b, c) * winding <= 0f)
        {
            return false;
        }

        foreach (int other in polygon)
        {
            Vector2 p = _points[other];
            if (other != ia && other != polygon[i] && other != ic && Cross(a, b, p) * winding >= 0f && Cross(b, c, p) * winding >= 0f && Cross(c, a, p) * winding >= 0f)
            {
                return false;
            }
        }
        return true;
    }

    // Twice the signed area of the triangle abc: positive when counter-clockwise.
    private static float Cross(Vector2 a, Vector2 b, Vector2 c)
    {
        return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
    }
}
