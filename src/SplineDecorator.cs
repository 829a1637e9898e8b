/*
 * Spawns frequency copies of each item along the spline in Awake, spaced evenly by fraction of
 * spline length and optionally facing along the curve.
 */
using UnityEngine;

public class SplineDecorator : MonoBehaviour {
    public BezierSpline spline;
    public int frequency = 0;
    public bool lookForward;
    public Transform[] items;

    private void Awake() {
        if (frequency <= 0 || items == null || items.Length == 0) {
            return;
        }
        // Example: 2 items at frequency 2 give 4 placements; an open spline steps 1/3 so they hit
        // 0 and 1, a looped one steps 1/4 so the last avoids 1, which repeats 0; one placement
        // uses 1 to avoid dividing by 0.
        float stepSize = frequency * items.Length;
        if (spline.Loop || stepSize == 1) {
            stepSize = 1f / stepSize;
        } else {
            stepSize = 1f / (stepSize - 1f);
        }
        int len = items.Length;
        int flatIdx = 0;

        for (int p = 0; p < frequency; ++p) {
            for (int j = 0; j < len; ++j) {
                Transform item = Instantiate(items[j]);
                Vector3 position = spline.GetPoint(flatIdx * stepSize);
                item.transform.localPosition = position;
                if (lookForward) {
                    item.transform.LookAt(position + spline.GetDirection(flatIdx * stepSize));
                }
                item.transform.parent = transform;
                ++flatIdx;
            }
        }
    }
}
