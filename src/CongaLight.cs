/*
 * One conga light whose color comes from its intensity tier. It pulses only when the requested
 * tier matches, and each frame it drives its volumetric light and spotlight emission from
 * lightStrength.
 */
using UnityEngine;
using System;

public class CongaLight : MonoBehaviour {

	public enum PulseIntensity
	{
		Low,
		Medium,
		High
	}

	public PulseIntensity intensity;

	public Color[] Colors;

	public PulseAnimationTrigger pulse;

	public Renderer VolumicLight;

	private Material _lightMaterial;

	public Renderer spotlight;

	private Material _spotMaterial;

	public float lightStrength;
	private Color _color;
	// Use this for initialization
	void Start () {

		// The enum value indexes Colors (Low 0, Medium 1, High 2), so Colors needs an entry at
		// this light's tier.
		_color = Colors [(int)intensity];
		
		_lightMaterial = VolumicLight.material;

		_lightMaterial.SetColor ("_Color", _color);

		Material[] materials = spotlight.materials;

		foreach (Material m in materials) {

			// Picks the first spotlight material whose name begins with M_Light.
			if (m.name.IndexOf ("M_Light") == 0) {
				_spotMaterial = m;
				break;
			}
		}


	}

	public void Pulse(PulseIntensity i) {
		
		if (i == intensity && pulse != null) {
			pulse.Pulse ();
		}
	}

	public void Update() {

		if (!_lightMaterial) {
			return;
		}

		// The volumetric light is hidden at zero strength, and the emission is the tier color
		// times the strength, e.g. 0.5 halves it.
		VolumicLight.gameObject.SetActive (lightStrength > 0);

		_lightMaterial.SetFloat ("_Intensity", lightStrength);

		_spotMaterial.SetColor ("_EmissionColor", Colors [(int)intensity] * lightStrength);

	}
}
