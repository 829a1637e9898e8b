/*
 * Derives the whole sky from timeOfDay, a value from 0 to 1. It rotates the Sky object and samples
 * gradients and curves for the sun and moon lights, ambient light, fog and skybox material
 * properties. The first Update also sets global render settings and looks up the cloud camera.
 * UseProceduralSkybox chooses which of two sets of skybox properties is written, and the fog
 * ring's color follows either the fog or the horizon color.
 */
using UnityEngine;

public class SunAndMoon : MonoBehaviour {

	[Range(0,1)]
	public float timeOfDay;

	public GameObject Sky;
	public Material SkyMaterial;

	public Light sunlight;
	public Light moonlight;

	public GameObject fogRing;
	private Material _fogRingMaterial;

	public Gradient SunlightColor;
	public AnimationCurve SunlightIntensity;
	public AnimationCurve SunlightMultiplier;
	public Gradient MoonlightColor;
	public AnimationCurve MoonlightIntensity;
	public AnimationCurve MoonlightMultiplier;
	public Gradient AmbientColor;

	public Gradient FogColor;
	public AnimationCurve fogStartDistance;
	public AnimationCurve fogThickness;

	public bool UseProceduralSkybox;
	[Header("Procedural Skybox")]
	public AnimationCurve SunSize;
	public AnimationCurve SunSizeConvergence;
	public AnimationCurve AtmosphereThickness;
	public Gradient SkyTint;
	public Gradient GroundTint;
	public AnimationCurve Exposure;

	[Header("Horizontal Skybox")]
	public Gradient SkyColor;
	public Gradient HorizonColor;
	public Gradient GroundColor;
	public AnimationCurve HorizonIntensity;
	public AnimationCurve SunIntensity;

	[Header("Clouds")]
	public Gradient CloudColor;
	public Gradient CloudShadowColor;

	public bool updateInEditor = false;

	bool _initialized = false;

	void Start()
	{
		if (fogRing != null && _fogRingMaterial == null)
		{
			// Renderer.material gives the ring its own material instance, so color changes affect
			// only that ring.
			_fogRingMaterial = fogRing.GetComponent<Renderer>().material;
		}
	}

	void Update () {

		// These settings are applied once, on the first Update. Linear fog is needed for the start
		// and end distances set below to take effect.
		if(! _initialized)
		{
			_initialized = true;
			if (SkyMaterial != null)
				RenderSettings.skybox = SkyMaterial;
			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
			RenderSettings.fog = true;
			RenderSettings.fogMode = FogMode.Linear;
			cloudCamera = Camera.main.GetComponent<TrueClouds.CloudCamera3D>();
		}

		// Clamping also covers values set from code, not only from the inspector's Range slider.
		timeOfDay = Mathf.Clamp01(timeOfDay);

		// The Sky turns a full circle over the day, so timeOfDay 0.25 tilts it 90 degrees about x.
		Sky.transform.localEulerAngles = new Vector3(timeOfDay * 360.0f, -75f, 0f);

		sunlight.color = SunlightColor.Evaluate(timeOfDay);
		sunlight.intensity = SunlightIntensity.Evaluate(timeOfDay);

		moonlight.color = MoonlightColor.Evaluate(timeOfDay);
		moonlight.intensity = MoonlightIntensity.Evaluate(timeOfDay);

		RenderSettings.ambientLight = AmbientColor.Evaluate(timeOfDay);

		RenderSettings.fogColor = FogColor.Evaluate(timeOfDay);
		RenderSettings.fogStartDistance = fogStartDistance.Evaluate(timeOfDay);
		// Thickness is a distance added to the start: a start of 20 and a thickness of 80 put the
		// fog end at 100.
		RenderSettings.fogEndDistance = RenderSettings.fogStartDistance + fogThickness.Evaluate(timeOfDay);

		// Without a sky material, lights and fog still update, but skybox properties and the fog
		// ring are left alone.
		if (SkyMaterial == null)
			return;

		if (UseProceduralSkybox) {
			SkyMaterial.SetColor ("_SkyTint", SkyTint.Evaluate (timeOfDay));
			SkyMaterial.SetColor ("_GroundColor", GroundTint.Evaluate (timeOfDay));
			SkyMaterial.SetFloat ("_SunSize", SunSize.Evaluate (timeOfDay));
			SkyMaterial.SetFloat ("_SunSizeConvergence", SunSizeConvergence.Evaluate (timeOfDay));
			SkyMaterial.SetFloat ("_AtmosphereThickness", AtmosphereThickness.Evaluate (timeOfDay));
			SkyMaterial.SetFloat ("_Exposure", Exposure.Evaluate (timeOfDay));
			if (fogRing != null) {
				// An exception from the ring material is only logged, so Update does not fail on
				// it.
				try {
					_fogRingMaterial.color  = RenderSettings.fogColor;
				} catch (System.Exception e) {
					Debug.Log(e.Message);
				}
			}
		} else {
			SkyMaterial.SetColor ("_SkyColor1", SkyColor.Evaluate (timeOfDay));
			SkyMaterial.SetColor ("_SkyColor2", HorizonColor.Evaluate (timeOfDay));
			SkyMaterial.SetFloat ("_SkyIntensity", HorizonIntensity.Evaluate (timeOfDay));
			SkyMaterial.SetColor ("_SkyColor3", GroundColor.Evaluate (timeOfDay));
			SkyMaterial.SetColor ("_SunColor", SunlightColor.Evaluate (timeOfDay));
			SkyMaterial.SetFloat ("_SunIntensity", SunIntensity.Evaluate (timeOfDay));

			Vector4 v = new Vector4();
			// The sun vector goes round the unit circle: timeOfDay 0 gives (0, -1), 0.25 gives (1,
			// 0) and 0.5 gives (0, 1).
			v.x = Mathf.Sin(timeOfDay * Mathf.PI * 2f);
			v.y = -Mathf.Cos(timeOfDay * Mathf.PI * 2f);
			// This writes to RenderSettings.skybox, which the first Update set to SkyMaterial when
			// one was assigned.
			RenderSettings.skybox.SetVector("_SunVector", v);

			if (fogRing != null) {
				try {
					if(_fogRingMaterial != null)
						_fogRingMaterial.SetColor ("_Color", HorizonColor.Evaluate (timeOfDay));
				} catch (System.Exception e) {
					Debug.Log (e.Message);
				}
			}

		}
	}

	/// <summary>
	/// Filled on the first Update from a CloudCamera3D component on the main camera.
	/// </summary>
	TrueClouds.CloudCamera cloudCamera;

}
