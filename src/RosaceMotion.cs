/*
 * Shares one glow material among all instances. The first instance to start becomes the master,
 * owns the material and decays the glow that Hit sets. Later instances take the master's material
 * and run, together with their point light, only on Oculus Rift. Each running instance copies the
 * glow onto its light.
 */
using UnityEngine;

public class RosaceMotion : MonoBehaviour
{
    static Material _material;
    static RosaceMotion _masterInstance;
    static Color _glowColor;

    public float intensity;
    public Light pointLight;
    float _lightIntensity;

    void Start()
    {
        if (_masterInstance == null)
        {
            _masterInstance = this;
            _material = GetComponent<Renderer>().material;
            _glowColor = _material.GetColor("_GlowColor");
        }
        else
        {
            enabled = OVRPlugin.isOculusRift;
            _lightIntensity = pointLight.intensity;
            pointLight.enabled = enabled;
        }
        // Every instance, the master included, renders with the master's material, so one update
        // changes them all.
        GetComponent<Renderer>().material = _material;
    }

    void OnDestroy()
    {
        if (this == _masterInstance)
            _masterInstance = null;
    }

    public static void Hit(float value)
    {
        // Requires a master to exist. The value is clamped to [0, 1] on the master's next Update.
        _masterInstance.intensity = value;
    }

	// Update is called once per frame
	void Update ()
    {
        if (_masterInstance == this)
        {
            intensity -= Time.deltaTime * 0.75f;
            intensity = Mathf.Clamp01(intensity);
            _material.SetFloat("_GlowIntensity", intensity * 0.3f);
            _material.SetColor("_GlowColor", _glowColor * (intensity + 0.5f));
        }

        if (pointLight.enabled)
        {
            // Dividing by 0.3 undoes the glow scaling, so the light reads back the intensity.
            // Hit(1) followed by 0.4 s gives a glow of 0.21 and a light of 0.7.
            pointLight.intensity = _material.GetFloat("_GlowIntensity") / 0.3f;
            pointLight.color = _material.GetColor("_GlowColor");
        }
    }
}
