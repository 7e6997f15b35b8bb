using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A chain of cubic Bezier curves in local space: points 0..3 are the first curve, each further
/// curve adds three points and starts at the last point of the one before.
/// </summary>
public class BezierSpline : MonoBehaviour
{
    [SerializeField]
    private Vector3[] points;

    const int SAMPLES_PER_CURVE = 16;

    public int CurveCount
    {
        get { return points == null || points.Length < 4 ? 0 : (points.Length - 1) / 3; }
    }

    /// <summary>
    /// Appends a curve from the current end to the point at worldOffset from this transform. The
    /// two control points sit at a third and two thirds of the way, pushed sideways so the path
    /// bends.
    /// </summary>
    public void AddCurve2(Vector3 worldOffset)
    {
        List<Vector3> list = new List<Vector3>(points ?? new Vector3[0]);
        if (list.Count == 0)
            list.Add(Vector3.zero);

        Vector3 start = list[list.Count - 1];
        Vector3 end = transform.InverseTransformPoint(transform.position + worldOffset);
        Vector3 gap = end - start;
        Vector3 side = new Vector3(-gap.y, gap.x, 0f) * 0.25f;

        list.Add(start + gap / 3f + side);
        list.Add(start + gap * 2f / 3f + side);
        list.Add(end);
        points = list.ToArray();
    }

    public void RemoveCurve()
    {
        if (CurveCount > 0)
            System.Array.Resize(ref points, points.Length - 3);
    }

    /// <summary>
    /// World point at a share t (0..1) of the path length, measured along the curves.
    /// </summary>
    public Vector3 GetPointByDistance(float t)
    {
        int curves = CurveCount;
        if (curves == 0)
            return transform.position;

        int n = curves * SAMPLES_PER_CURVE;
        Vector3[] samples = new Vector3[n + 1];
        float[] lengths = new float[n + 1];
        for (int i = 0; i <= n; i++)
        {
            samples[i] = GetLocalPoint(i / (float)SAMPLES_PER_CURVE);
            if (i > 0)
                lengths[i] = lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
        }

        float target = Mathf.Clamp01(t) * lengths[n];
        int k = 1;
        while (k < n && lengths[k] < target)
            k++;
        float span = lengths[k] - lengths[k - 1];
        float f = span > 0f ? (target - lengths[k - 1]) / span : 0f;
        return transform.TransformPoint(Vector3.Lerp(samples[k - 1], samples[k], f));
    }

    /// <summary>
    /// u runs from 0 to CurveCount: its whole part picks the curve, its fraction the place on it.
    /// </summary>
    Vector3 GetLocalPoint(float u)
    {
        int c = Mathf.Min((int)u, CurveCount - 1);
        float s = u - c;
        float r = 1f - s;
        int i = c * 3;
        return points[i] * (r * r * r) + points[i + 1] * (3f * r * r * s) + points[i + 2] * (3f * r * s * s) + points[i + 3] * (s * s * s);
    }
}
