/*
 * Fades particle alpha with the level of the spectrum registered as "Snare". A rising level sets
 * alpha to one minus the level, and a falling level lets alpha drop by _decay per second. Alpha
 * always stays between 0.5 and 1, and every particle's start color is rewritten each frame.
 */
using UnityEngine;

public class CloudsSpectrum : MonoBehaviour
{

    private ParticleSystem _particles;
    private float _spectrumValue;
    private float _prevValue;
    private float _decay = 1.0f;

    public Color _color = Color.white;

	// Use this for initialization
	void Start ()
    {
        _particles = GetComponent<ParticleSystem>();

        _color.a = 0.5f;


        if (_particles == null)
            this.enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!SpectrumData.dictionary.ContainsKey("Snare"))
            return;

        float val = Mathf.Clamp01(SpectrumData.dictionary["Snare"].Value / 2.0f);

        // While the level falls, alpha decays from where it is instead.
        float prevValue = _prevValue;
        _prevValue = val;
        if (val < prevValue)
            val = _color.a - Time.deltaTime * _decay;
        else
            val = 1.0f - val;
        _color.a = Mathf.Clamp(val, 0.5f, 1.0f);

        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[_particles.particleCount];

        _particles.GetParticles(particles);

        for (int i = 0; i < particles.Length; ++i)
        {
            particles[i].startColor = _color;
        }

        _particles.SetParticles(particles, particles.Length);
    }
}
