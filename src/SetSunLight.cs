/*
 * Keeps the stars transform at this object's rotation every frame, and caches the skybox at start.
 */
using UnityEngine;

public class SetSunLight : MonoBehaviour {
	Material sky;
	bool lighton = false;
	public Transform stars;

	// Use this for initialization
	void Start ()
	{
		sky = RenderSettings.skybox;
	}
	
	void Update ()
	{	
		stars.transform.rotation = transform.rotation;

	}
}
