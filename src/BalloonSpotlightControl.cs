/*
 * Brightens a spotlight material's emission with the "Drum" spectrum ratio, between half and all
 * of the color it had at Start.
 */
using UnityEngine;

public class BalloonSpotlightControl : MonoBehaviour {

	public Material lightMaterial;

	private Color _lightColor;
	private float _intensity;

	// Use this for initialization
	void Start () {
        // The starting emission color is the full-brightness target for the lerp below.
        _lightColor = lightMaterial.GetColor("_EmissionColor");
    }
	
	// Update is called once per frame
	void Update () {

		if (lightMaterial != null && SpectrumData.dictionary.ContainsKey("Drum")) {

            SpectrumData spectrumData = SpectrumData.dictionary["Drum"];

            float ratio = spectrumData.ratio;

            // Follows rises at once and falls by 1 per second; an intensity of 0 gives half the
            // captured color and 1 gives all of it.
            if (ratio > _intensity)
            {
                _intensity = ratio;
            }
            else
            {
                _intensity -= Time.deltaTime;
            }

            Color c =
                Color.Lerp(Color.black, _lightColor, 0.5f + 0.5f * _intensity);


            lightMaterial.SetColor ("_EmissionColor", c);
		}

	}
}
