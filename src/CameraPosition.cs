/*
 * Each frame, places the object on the Bezier spline at the clamped Progress, adds the spline's
 * local position and positionOffset, and logs the speed as the distance moved divided by
 * deltaTime.
 */
using UnityEngine;

public class CameraPosition : MonoBehaviour
{
    [Range (0.0f, 1.0f)]
    public float Progress;

    public BezierSpline spline;

    public Vector3 positionOffset = Vector3.zero;

    void Update ()
    {
        Progress = Mathf.Min(1.0f, Mathf.Max(0.0f, Progress));
        Vector3 position = spline.GetPoint (Progress);

        var prevPosition = transform.localPosition;
        transform.localPosition = position + spline.transform.localPosition + positionOffset;
        var speed = Vector3.Distance(transform.localPosition, prevPosition) / Time.deltaTime;
        Debug.Log("SPEED:" + speed);
    }
}
