/*
 * Places a fireworks effect at a random spot ahead of the main camera, then colors and starts it.
 */
using UnityEngine;

public class Fireworks : MonoBehaviour
{
	public Color[] FireworksColors;

	// Start is called before the first frame update
	void Start()
    {
		Transform parent = transform.parent;
		transform.parent = Camera.main.transform;
		// Relative to the camera, x spans -60 to 60, y spans 4 to 12, and z is 100 ahead.
		// Restoring the parent keeps this world position.
		transform.localPosition = new Vector3(-60 + Random.value * 120, 4 + Random.value * 8, 100);
		transform.parent = parent;

		ParticleSystem particleSystem = GetComponent<ParticleSystem>();
		particleSystem.Play();

		var main = particleSystem.main;
		main.startColor = FireworksColors[Random.Range(0, FireworksColors.Length)];
	}

	public void Init(float radian, Transform parent)
	{
		// Radians become degrees of yaw, so π/2 gives 90.
		transform.localEulerAngles = new Vector3(0, radian * 180 / Mathf.PI, 0);
		transform.parent = parent;
	}

	// Update is called once per frame
	void Update()
    {

	}
}
