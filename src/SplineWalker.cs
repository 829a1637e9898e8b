/*
 * Moves this object along the spline each frame, advancing progress by elapsed time over duration
 * and placing it at that point, optionally facing along the curve.
 */
using UnityEngine;

public class SplineWalker : MonoBehaviour {
    public BezierSpline Spline;
    public float duration = 0.0f;
    public bool lookForward;
    public SplineWalkerMode mode;
    private float progress = 0f;
    private bool goingForward = true;

    // Update is called once per frame
    void Update() {
        if (goingForward) {
            progress += Time.deltaTime / duration;
            // Past 1, Once clamps, Loop wraps, and any other mode mirrors the overshoot and turns
            // back, so 1.1 becomes 0.9.
            if (progress > 1f) {
                if (mode == SplineWalkerMode.Once) {
                    progress = 1f;
                } else if (mode == SplineWalkerMode.Loop) {
                    progress -= 1f;
                } else {
                    progress = 2f - progress;
                    goingForward = false;
                }
            }
        } else {
            progress -= Time.deltaTime / duration;
            // Going back, an undershoot mirrors off 0, so -0.05 becomes 0.05 and travel turns
            // forward again.
            if (progress < 0f) {
                progress = -progress;
                goingForward = true;
            }
        }

        if (Spline == null) {
            return;
        }
        Vector3 position = Spline.GetPoint (progress);
        transform.localPosition = position;
        if (lookForward) {
            transform.LookAt(position + Spline.GetDirection(progress));
        }
    }
}
