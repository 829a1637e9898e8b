/*
 * Falls with optional gravity, with downward speed capped at 10 per second. It grows to full scale
 * after spawning, then shrinks and destroys itself once it drops below y 0.
 */
using UnityEngine;

public class FallingElement : MonoBehaviour {

	public Vector3 _velocity = new Vector3(0, -2f, 0);
	private Vector3 _minVelocity = new Vector3(0, -10f, 0);
	public Vector3 _gravity = Vector3.zero;

	private Vector3 _minPosition = Vector3.zero;
	private Vector3 _scaleVelocity = new Vector3(1f, 1f, 1f);
	// Use this for initialization
	void Start () {

		// A zero vertical speed stays zero, so only falling elements get up to 0.5 of random
		// variation.
		if (_velocity.y != 0) {
			_velocity.y += Random.value * 0.5f;
		}

		transform.localEulerAngles = new Vector3(0, Random.value * 360f, 0);
		transform.localScale = Vector3.zero;
	}

	// Update is called once per frame
	void Update () {

		_velocity += _gravity * Time.deltaTime;

		// Max keeps y at or above -10, which limits the downward speed; for example -12 becomes
		// -10.
		_velocity.y = Mathf.Max (_minVelocity.y, _velocity.y);

		Vector3 position = this.transform.position;

		position += _velocity * Time.deltaTime;

		this.transform.position = position;

		// Below world y 0 the scale velocity flips to -1 per second, so a full-size element
		// vanishes in about a second.
		if (position.y < _minPosition.y) {

			_scaleVelocity = new Vector3 (-1f, -1f, -1f);

		}

		if (_scaleVelocity.x != 0) {

			this.transform.localScale += _scaleVelocity * Time.deltaTime;

			if (_scaleVelocity.x < 0) {
				if (this.transform.localScale.x <= 0) {
					DestroyImmediate(this.gameObject);
				}
			}

			if (_scaleVelocity.x > 0) {
				if (transform.localScale.x >= 1) {
					transform.localScale = Vector3.one;
					_scaleVelocity = Vector3.zero;
				}
			}

		}

	}
}
