using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Points come in groups of three. Each index divisible by 3 is an anchor on the curve, with a
/// handle on either side. modes holds one entry per anchor, which makes (points.Length - 1) / 3 + 1
/// entries in all.
/// </summary>
public class BezierSpline : MonoBehaviour {
    [SerializeField]
    private Vector3[] points;

    [SerializeField]
    private BezierControlPointMode[] modes;

    [SerializeField]
    private bool loop;

    // Slow way -- need to do interpolation and somewhat brute-force solutions

    // Length and position of curve.
    private float _length;
    /// <summary>
    /// Cumulative distance at each sample, in ascending order and parallel to the two lists below.
    /// GetSplineLength builds all three on first use, and every edit empties them for a rebuild.
    /// </summary>
    private List<float> _lengthsByPoint = new List<float>();
    private List<Vector3> _pointsByDistance = new List<Vector3>();
    private List<Vector3> _velocitiesByDistance = new List<Vector3>();

    public bool Loop {
        get {
            return loop;
        }
        set {
            loop = value;
            if (value == true) {
                // The last anchor takes the first anchor's mode. Setting point 0 to its own value
                // then moves the last anchor onto it.
                modes[modes.Length - 1] = modes[0];
                SetControlPoint(0, points[0]);
            }
        }
    }

    public int ControlPointCount {
        get {
            return points.Length;
        }
    }

    public Vector3 GetControlPoint (int index) {
        return points[index];
    }

    // Lots of hard-coded geometry.
    public void SetControlPoint (int index, Vector3 point) {
        // Moving an anchor drags both its handles by the same delta. In a loop the first and last
        // anchors are one point, so moving either one moves both, along with their outer handles.
        if (index % 3 == 0) {
            Vector3 delta = point - points[index];
            if (loop) {
                if (index == 0) {
                    points[1] += delta;
                    points[points.Length - 2] += delta;
                    points[points.Length - 1] = point;
                } else if (index == points.Length - 1) {
                    points[0] = point;
                    points[1] += delta;
                    points[index - 1] += delta;
                } else {
                    points[index - 1] += delta;
                    points[index + 1] += delta;
                }
            } else {
                if (index > 0) {
                    points[index - 1] += delta;
                }
                if (index + 1 < points.Length) {
                    points[index + 1] += delta;
                }
            }
        }

        points[index] = point;
        EnforceMode(index);
        _lengthsByPoint.Clear();
    }

    public BezierControlPointMode GetControlPointMode (int index) {
        // Indices 2, 3 and 4 all give (i + 1) / 3 = 1, so an anchor and its two handles share one
        // mode.
        return modes[(index + 1) / 3];
    }

    public void SetControlPointMode (int index, BezierControlPointMode mode) {
        int modeIndex = (index + 1) / 3;
        modes[modeIndex] = mode;
        if (loop) {
            if (modeIndex == 0) {
                modes[modes.Length - 1] = mode;
            } else if (modeIndex == modes.Length - 1) {
                modes[0] = mode;
            }
        }
        EnforceMode(index);
        _lengthsByPoint.Clear();
    }

    // Complicated code to deal with the anchor points should take.
    // Control points drive how anchor points behave depending on
    // its mode.
    private void EnforceMode (int index) {
        int modeIndex = (index + 1) / 3;
        BezierControlPointMode mode = modes[modeIndex];
        // On an open spline the end anchors have only one handle, so there is nothing to match.
        if (mode == BezierControlPointMode.Free ||
            !loop && (modeIndex == 0 || modeIndex == modes.Length - 1)) {
            return;
        }

        // Get control points for middle point
        int middleIndex = modeIndex * 3;
        int fixedIndex, enforcedIndex;
        // The handle on the edited side stays fixed and the opposite one is rewritten. Editing the
        // anchor itself keeps the incoming handle. Wrapping to 1 or to Length - 2 reaches across a
        // loop's seam.
        if (index <= middleIndex) {
            fixedIndex = middleIndex - 1;
            if (fixedIndex < 0) {
                fixedIndex = points.Length - 2;
            }
            enforcedIndex = middleIndex + 1;
            if (enforcedIndex >= points.Length) {
                enforcedIndex = 1;
            }
        } else {
            fixedIndex = middleIndex + 1;
            if (fixedIndex >= points.Length) {
                fixedIndex = 1;
            }
            enforcedIndex = middleIndex - 1;
            if (enforcedIndex < 0) {
                enforcedIndex = points.Length - 2;
            }
        }

        Vector3 middle = points[middleIndex];
        Vector3 enforcedTangent = middle - points[fixedIndex];
        // Aligned keeps the enforced handle's own length. Any other non-Free mode places it as the
        // exact mirror of the fixed handle.
        if (mode == BezierControlPointMode.Aligned) {
            // Preserve lengths
            enforcedTangent = enforcedTangent.normalized *
                Vector3.Distance(middle, points[enforcedIndex]);
        }
        points[enforcedIndex] = middle + enforcedTangent;
    }

    public int CurveCount {
        get {
            return (points.Length - 1) / 3;
        }
    }

    // Linear search for the nearest point position...ugh
    private int _getPointIndexAt(float t) {
        // t is a fraction of the total length. If no pair of samples brackets it, the loop runs
        // out and returns the last index.
        t = Mathf.Clamp01(t);
        int start = 0;
        int increment = 1;
        int len = _lengthsByPoint.Count;
        float realT = t * _length;

        int i = start;
        for (i = start; i >= 0 && i < len - 1; i += increment) {
            if (_lengthsByPoint[i] <= realT && _lengthsByPoint[i + 1] > realT) {
                return i;
            }
        }
        return i;
    }

    private float _getDelta(float t, int i) {
        // Handle last case
        if (i == _lengthsByPoint.Count - 1) {
            return 0;
        }
        // Example: sample lengths 2 and 4, with _length 10 and t 0.3, give (3 - 2) / (4 - 2) =
        // 0.5.
        return (t * _length - _lengthsByPoint[i]) / (_lengthsByPoint[i + 1] - _lengthsByPoint[i]);
    }

    public Vector3 GetPoint(float t) {
        return _getSampleAt(_pointsByDistance, t);
    }

    public Vector3 GetVelocity (float t) {
        return _getSampleAt(_velocitiesByDistance, t);
    }

    // Pretty slow way to do this...h m.
    private Vector3 _getSampleAt(List<Vector3> samples, float t) {
        // new curve; compute lengths
        if (_lengthsByPoint.Count == 0) {
            GetSplineLength();
        }

        // Interpolates between neighbouring samples by distance, not by the raw Bezier parameter.
        int i = _getPointIndexAt(t);
        float tDelta = _getDelta(t, i);

        Vector3 v = new Vector3();
        if (i < _lengthsByPoint.Count - 1 && tDelta > 0) { // Last index handle;
            v = (samples[i + 1] - samples[i]) * tDelta;
        }
        return samples[i] + v;
    }

    public Vector3 GetDirection (float t) {
        return GetVelocity(t).normalized;
    }

    // Each handle is in groups of three;
    // special casing for the end points. Extending the bezier by adding segments of
    // three points after the very end.
    public void AddHandleAt (int index) {
        // A handle index snaps to its anchor, so 4 becomes 3 and 5 becomes 6.
        switch (index % 3) {
            case 1:
                --index;
                break;
            case 2:
                ++index;
                break;
        }

        if (index == points.Length - 1) {
            AddCurve();
            return;
        }

        // Insertion.
        Array.Resize(ref points, points.Length + 3);
        Array.Resize(ref modes, modes.Length + 1);
        // Shift points over; the 0th moves over 3
        for (int i = points.Length - 1; i > index + 4; --i) {
            points[i] = points[i - 3];
            if (i % 3 == 0) { // hit anchor point
                modes[(i / 3)] = modes[(i / 3) - 1];
            }
        }

        // Insert a new point "a": new start point
        // start arc from d, make off curve points -1 on either side
        //     o---a---o---d
        Vector3 point = points[index];
        // index + 3 still holds the old next anchor at this point. The new anchor therefore lands
        // halfway between the two anchors, with its handles one unit either side on x.
        point += (points[index + 3] - points[index]) / 2;
        points[index + 3] = point;
        point.x -= 1;
        points[index + 2] = point;
        point.x += 2;
        points[index + 4] = point;

        // Invalidate; new point.
        _pointsByDistance.Clear();
        _velocitiesByDistance.Clear();
        _lengthsByPoint.Clear();
    }

    public void RemoveHandleAt (int index) {
        switch (index % 3) {
            case 1:
                --index;
                break;
            case 2:
                ++index;
                break;
        }

        // Removes the anchor and both its handles by shifting later points three slots left. When
        // the anchor is 0, the -1 slot is skipped.
        for (int i = index - 1; i < points.Length - 3; ++i) {
            if (i < 0) continue;
            points[i] = points[i + 3];
            if (i % 3 == 0) { // hit anchor point
                modes[(i / 3)] = modes[(i / 3) + 1];
            }
        }
        Array.Resize(ref points, points.Length - 3);
        Array.Resize(ref modes, modes.Length - 1);
        _lengthsByPoint.Clear();
    }

    // Update/resize arrays;
    public void AddCurve () {
        // The new curve extends from the current end anchor, one unit per point along +x.
        Vector3 point = points[points.Length - 1];

        Array.Resize(ref points, points.Length + 3);
        point.x += 1;
        points[points.Length - 3] = point;
        point.x += 1;
        points[points.Length - 2] = point;
        point.x += 1;
        points[points.Length - 1] = point;
        Array.Resize(ref modes, modes.Length + 1);
        modes[modes.Length - 1] = modes[modes.Length - 2];
        // The old end anchor now has a handle on both sides, so its mode is applied to the new
        // outgoing handle.
        EnforceMode(points.Length - 4);

        // Loop; adding index 0 to the back (0 is implicit)
        if (loop) {
            // Start must match exactly
            points[points.Length - 1] = points[0];
            modes[modes.Length - 1] = modes[0];
            EnforceMode(0);
        }
        _lengthsByPoint.Clear();
    }

    // Okay, look, so in order to be able to get a distance, we need to do this
    // re-sampling business. it's pretty slow. I'm sure there's slick ways to do it
    // but writing a spline generator is not the bottleneck in the project...
    // so not all that worried about optimization. 4/20
    public float GetSplineLength() {
        // Each curve is sampled at parameter j / arcLength for every j below arcLength. A curve of
        // length 3.5 gets samples at 0, 1/3.5, 2/3.5 and 3/3.5.
        float length = 0.0f;
        _lengthsByPoint.Clear();
        _pointsByDistance.Clear();
        _velocitiesByDistance.Clear();

        int curveCount = CurveCount;
        Vector3 p0, p1, p2, p3;
        int firstIndex = 0;
        // Iterate over curves, getting arc length via quadrature
        for (firstIndex = 0; firstIndex < curveCount; ++firstIndex) {
            int i = firstIndex * 3;
            float arcLength = Bezier.GetArcLength(points[i], points[i + 1], points[i + 2], points[i + 3]);

            // re-sample curve based on arc length and distance
            p0 = points[firstIndex * 3];
            p1 = points[firstIndex * 3 + 1];
            p2 = points[firstIndex * 3 + 2];
            p3 = points[firstIndex * 3 + 3];

            Vector3 lastPoint = p0;
            for (int j = 0; j < arcLength; ++j) {
                Vector3 point = Bezier.GetPoint(p0, p1, p2, p3, j / arcLength);
                _pointsByDistance.Add(point);
                _velocitiesByDistance.Add(Bezier.GetFirstDerivative(p0, p1, p2, p3, j / arcLength));
                length += Vector3.Distance(point, lastPoint);
                _lengthsByPoint.Add(length);
                lastPoint = point;
            }
            // Adds the gap to the end anchor, so the next curve's running total starts from there.
            length += Vector3.Distance(p3, lastPoint);
        }

        // A final sample at the last anchor makes the last cumulative length equal the total, so
        // GetPoint(1) returns that anchor.
        firstIndex = points.Length - 4;
        p0 = points[firstIndex];
        p1 = points[firstIndex + 1];
        p2 = points[firstIndex + 2];
        p3 = points[firstIndex + 3];
        _pointsByDistance.Add(p3);
        _velocitiesByDistance.Add(Bezier.GetFirstDerivative(p0, p1, p2, p3, 1f));
        _lengthsByPoint.Add(length);

        _length = length;

        return length;
    }

    /// <summary>
    /// Unity's editor Reset: one open curve of four points along x, with both anchors Free.
    /// </summary>
    public void Reset () {
        points = new Vector3[] {
            new Vector3(1f, 0f, 0f),
            new Vector3(2f, 0f, 0f),
            new Vector3(3f, 0f, 0f),
            new Vector3(4f, 0f, 0f)
        };
        modes = new BezierControlPointMode[] {
            BezierControlPointMode.Free,
            BezierControlPointMode.Free
        };
    }

    private void OnDrawGizmos () {
    }
}
