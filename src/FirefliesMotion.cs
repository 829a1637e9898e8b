/*
 * Runs one firefly's particle system and orb. The first instance to start becomes master, and its
 * material is shared by all; each LateUpdate it sets that material's _DynamicTint from the motion
 * manager's x value. Every instance reads that tint for its orb emission and optional light.
 * Initialize assigns a group, gradient and looping; fireflies can be stopped and resumed per
 * group; Burst raises emission, which LateUpdate decays back to zero. TurnOffFireflies stops
 * looping so the system ends after its current cycle.
 */
using UnityEngine;
using System.Linq;
using Velvotra.Pattern;
using DG.Tweening;

public class FirefliesMotion : BaseMotion {

	public Gradient Colors;
	public AnimationCurve Intensity;
    private Renderer _renderer;
    private Material _material;

    private static FirefliesMotion _masterInstance;
	private static Material _masterMaterial;

	public GameObject Orb;
	private Material _orbMaterial;

    public ParticleSystem particleSystem;
    private ParticleSystem.EmissionModule _emissionModule;

    public int GroupValue;

    GameObject _mesh;

    public SoundMotion soundMotion;

    public AnimationCurve soundVolume;

	[Header("Light - Rift Only")]
	public Light pointLight;

	// Use this for initialization
	void Start () {
        
        _renderer = this.gameObject.GetComponent<Renderer>();

        // The master keeps its own material instance as the shared one and has its
        // ParticleSystemAutoDestroy component disabled.
        if (_masterInstance == null) {
			_masterInstance = this;
            _masterMaterial = _renderer.material;

            this.GetComponent<ParticleSystemAutoDestroy>().enabled = false;
        }

        // The emission module is a handle onto the live system, so later writes to its rate change
        // emission directly.
        _emissionModule = particleSystem.emission;
		
        // Every firefly, the master included, renders with the shared material, so one tint update
        // recolors all of them.
        _renderer.material = _masterMaterial; 

        if (Orb != null) {
			_orbMaterial = Orb.GetComponent<Renderer> ().material;
		}

		if (pointLight) {
			// The point light stays on only when OVRPlugin reports a Rift.
			pointLight.enabled = OVRPlugin.isOculusRift;
		}
	}

    public void Initialize (int groupValue, Gradient colors, bool looping, bool prewarm) {
		GroupValue = groupValue;
        Colors = colors;

        // Loop and prewarm are set before Play so the new cycle uses them.
        var main = particleSystem.main;
        main.loop = looping;
        main.prewarm = prewarm;

		particleSystem.Play();
    }

    public void DeactivateFirefliesInGroup(int value)
    {
        // Stops only a playing firefly in the matching group.
        if (!particleSystem.isPlaying || value != GroupValue) {
            return;
        }

        TurnOffFireflies();

    }

    public void ActivateFirefliesInGroup(int value)
    {
        if (particleSystem.isPlaying || value != GroupValue) {
            return;
        }

        particleSystem.Play();
    }

    bool _bursting;

	Tween _scaleTween;

	float _burstMaxValue = 50;

    public void Burst(float value)
    {
        // The emission rate starts at value times the maximum, and LateUpdate decays it.
        _emissionModule.rate = value * _burstMaxValue;
        _bursting = true;

		// Kills any running orb tween without completing it, so each burst restarts the shrink
		// from 0.025 to 0.01 over one second.
		DOTween.Kill (Orb.transform, false);

		Orb.transform.localScale = Vector3.one * 0.025f;

		_scaleTween = 
			Orb.transform.DOScale (Vector3.one * 0.01f, 1.0f)
			.SetEase (Ease.OutQuad);
			
    }

    void LateUpdate () {

        Vector3 normalizedValue = MotionManager.instance.normalizedValue;

        // Only the master writes the tint; other instances read whatever value the shared material
        // holds when their LateUpdate runs.
        if (_masterInstance == this) {

            Color dynamicColor = Colors.Evaluate(normalizedValue.x);
            _masterMaterial.SetColor("_DynamicTint", dynamicColor);
        
        }

        if (!particleSystem.isPlaying) {
            return;
        }

        var main = particleSystem.main;

        if (Orb != null) {
			// The orb glows at 2.25 to 3 times the tint as normalizedValue.y goes from 0 to 1.
			_orbMaterial.SetColor ("_EmissionColor",
				_masterMaterial.GetColor ("_DynamicTint") * (0.75f + normalizedValue.y * 0.25f) * 3.0f);
		}

		if (pointLight && pointLight.enabled) {
			pointLight.color = _masterMaterial.GetColor ("_DynamicTint");
		}

        if (_bursting) {
			
            float emissionRate = _emissionModule.rate.constant;

            // Decays by a quarter of 50, i.e. 12.5 per second, so a full burst lasts four seconds
            // and a value of 0.5 lasts two.
            emissionRate = Mathf.Max(0f, emissionRate - Time.deltaTime * _burstMaxValue / 4.0f);

            _emissionModule.rate = emissionRate;

            _bursting = emissionRate > 0f;
        }

        if (soundMotion != null) {
            // Volume follows how full the system is: particleCount / maxParticles, from 0 to 1,
            // mapped through soundVolume.
            soundMotion.volume = soundVolume.Evaluate((float)particleSystem.particleCount / main.maxParticles);
        }
    }

    public void TurnOffFireflies() {

        var main = particleSystem.main;
        main.loop = false;

		if (pointLight && pointLight.enabled) {
			// Fades the light to zero over one particle cycle, matching the time the non-looping
			// system takes to finish.
			DOTween.To (
				() => pointLight.intensity,
				val => pointLight.intensity = val,
				0,
				main.duration
			);
        }
    }

	void OnDestroy()
	{

		// Clearing this lets the next firefly to start become master.
		if (_masterInstance == this) {
			_masterInstance = null;
		}

		// The orb's material is this firefly's own copy.
		if (_orbMaterial) {
			Destroy (_orbMaterial);
		}

	}

}
