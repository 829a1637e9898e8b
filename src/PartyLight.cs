/*
 * Drives a light's color and its spotlight's emission from the "Drum" spectrum entry. Only the
 * first instance to start stays enabled, and OnDestroy frees that slot.
 */
using UnityEngine;

public class PartyLight : MonoBehaviour
{
	public float SecondsPerLoop = 1.067f;
	float _timer;

	public Gradient Colors;
	public Renderer renderer;
	Material _material;

	public Renderer spotlight;
	public Material _spotMaterial;
	public Color _emissionColor;

	float _intensity;

	static PartyLight _instance;

	// Start is called before the first frame update
	void Start()
	{

		if (_instance == null)
		{
			_instance = this;

			// This is the shared material, so every renderer that uses it takes this color.
			_material = renderer.sharedMaterial;
			_material.SetColor("_Color", Colors.Evaluate(Random.value));

			GetComponent<SinusoidalMotion>().Rotation = new Vector3(Random.value * 20, 0, Random.value * 20);

			var materials = spotlight.sharedMaterials;
			foreach (var material in materials)
			{
				// Takes the first spotlight material whose name starts with "M_Light".
				if (material.name.IndexOf("M_Light") == 0)
				{
					_spotMaterial = material;
					break;
				}

			}
		}
		else
		{
			enabled = false;
		}
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (SpectrumData.dictionary.ContainsKey("Drum"))
		{
			float value = SpectrumData.dictionary["Drum"].ratio;
			// A peak jumps up at once and then falls one unit per second, so 0.8 drops to 0.3
			// after half a second.
			if (value > _intensity)
			{
				_intensity = value;
			}
			else
			{
				_intensity -= Time.deltaTime;
			}
			_material.SetFloat("_Intensity", _intensity);

			Color color = _intensity * _emissionColor;
			_spotMaterial.SetColor("_EmissionColor", color);
		}
	}
}
