/*
 * Moves each Phoenix child along a shared looping curve, evenly phase-shifted so the paths braid.
 * Each LateUpdate pushes the braid width and trail time onto the children. DropTrails leaves each
 * current trail behind in the world while its phoenix continues with a fresh clone.
 */
using UnityEngine;

public class BraidingPath : MonoBehaviour {

	public float BraidWidth = 1f;
	public float BraidTime = 5f;
	public bool Flying = true;

	public Phoenix[] children;
	private int _childCount;

	public Vector3 positionOffset = new Vector3 (3, 1, 1);
	public Vector3 rotationOffset = new Vector3 (3, 1, 1);

	public float loopDuration = 3;
	private float _time;
	
	void Start()
	{
		// The count is fixed here, so Update ignores later changes to the array's length.
		_childCount = children.Length;
	}

    public void DropTrails()
    {
        foreach (Phoenix p in children)
        {
            // Instantiate current trail.
            Transform t = p.trail.transform;

            p.trail = GameObject.Instantiate(t.gameObject, t.transform.position, t.transform.rotation, t.transform.parent).GetComponent<TrailRenderer>();

            // Re-parent it, so we can destroy its game object later.
            t.transform.parent = null;
        }
    }

    void Update () {

		_time += Time.deltaTime;

		for (int i = 0; i < _childCount; i++) {

			// Spreads the children evenly around the loop, e.g. three children start 120 degrees
			// apart; a then advances one full turn every loopDuration seconds.
			float r = (2f * Mathf.PI) * i / _childCount;
			float a = r + (2.0f * Mathf.PI) * _time / loopDuration;

			// cos(2a) lies in -1..1, so the denominator runs from 2 to 4 and k stays between 0.5
			// and 1.
			float k = 2.0f / (3f - Mathf.Cos (2f * a));

			// x and z are equal, so the path lies in a vertical diagonal plane before scaling; y
			// uses 2a, which crosses the loop twice per turn.
			Vector3 position = new Vector3 (Mathf.Sin (k * Mathf.Cos (a)), Mathf.Sin (k * Mathf.Sin (a * 2f) / 2f), Mathf.Sin (k * Mathf.Cos (a)));

			children [i].transform.localPosition = Vector3.Scale(position, positionOffset);
			// The y and z angles tilt with the current x offset, scaled per axis by
			// rotationOffset.
			children [i].transform.localEulerAngles = Vector3.Scale(rotationOffset, new Vector3 (0, position.x, position.x));

		}
	}
	void LateUpdate()
	{
		foreach (Phoenix p in children) {
			p.TrailMultiplier = this.BraidWidth;
			p.TrailTime = this.BraidTime;
		}
	}
}
