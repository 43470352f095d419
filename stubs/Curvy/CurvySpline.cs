// Stand-in for Curvy's CurvySpline (Curvy 1.x): a Catmull-Rom spline through its control points.
using UnityEngine;

/// <summary>
/// The control points are the child transforms, in order.
/// </summary>
public class CurvySpline : MonoBehaviour
{
    /// <summary>The number of control points.</summary>
    public int Count
    {
        get { return transform.childCount; }
    }

    /// <summary>
    /// The world position at t (0 = first control point, 1 = last), each segment taking an equal share of t.
    /// </summary>
    public Vector3 Interpolate(float t)
    {
        int count = Count;
        if (count == 0)
        {
            return transform.position;
        }
        if (count == 1)
        {
            return Point(0);
        }

        int segments = count - 1;
        float f = Mathf.Clamp01(t) * segments;
        int i = Mathf.Min((int)f, segments - 1);
        float u = f - i;

        // Catmull-Rom through p1..p2, the end points doubled for the first and last segments.
        Vector3 p0 = Point(Mathf.Max(i - 1, 0));
        Vector3 p1 = Point(i);
        Vector3 p2 = Point(i + 1);
        Vector3 p3 = Point(Mathf.Min(i + 2, count - 1));
        return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
    }

    private Vector3 Point(int index)
    {
        return transform.GetChild(index).position;
    }
}
