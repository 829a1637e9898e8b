/*
 * Keeps child cloud particle systems hidden until particlesActive is set, then shows them each
 * frame and sets their start color to color.
 */
using UnityEngine;

public class CloudColors : MusicFollower {

	public ParticleSystem[] _clouds;

	public Color color;

	public bool particlesActive;
	// Use this for initialization
	void Start () {
		// Collected before deactivation, because GetComponentsInChildren skips inactive objects by
		// default.
		_clouds = this.GetComponentsInChildren<ParticleSystem> ();

		foreach (ParticleSystem p in _clouds) {
			p.gameObject.SetActive (false);
		}

        MusicFollower_Start();
	}

	// Update is called once per frame
	void Update () {

        MusicFollower_Update();
	
		// Clearing the flag later does not hide the clouds again; Update simply stops touching
		// them.
		if (!particlesActive) {
            return;
		}

		foreach (ParticleSystem p in _clouds) {
			
			p.gameObject.SetActive (particlesActive);

			var main = p.main;
			main.startColor = new ParticleSystem.MinMaxGradient (color);

		}
	}
}
